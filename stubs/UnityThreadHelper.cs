// Stand-in for UnityThreadHelper: hands actions to the engine's main thread; not the published package.
using System;
using UnityEngine;

public static class UnityThreadHelper
{
	public sealed class ActionDispatcher
	{
		// Runs the action on the main thread at the end of the next frame.
		public void Dispatch(Action action)
		{
			EngineHost.Dispatch(action);
		}
	}

	public static ActionDispatcher Dispatcher { get; } = new ActionDispatcher();
}
