using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset engine and its own data folder, and runs the game as the host does.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "racing-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		EngineHost.Reset();
		EngineHost.quiet = true;
		Application.persistentDataPath = dataPath;
	}

	/// <summary>Starts the game as the host does, after a reset that keeps this test's saved data.</summary>
	protected void Boot(bool development = false)
	{
		EngineHost.Reset();
		EngineHost.quiet = true;
		Application.persistentDataPath = dataPath;
		GameHost.Start(development);
		EngineHost.RunFrame();
	}

	protected static Managers M
	{
		get { return Managers.Instance; }
	}

	protected static bool Printed(string line)
	{
		return EngineHost.Lines.Contains(line);
	}

	/// <summary>Plays from the menu into a level's Game scene, past its countdown.</summary>
	protected static void PlayLevel(int level)
	{
		GameHost.Click("Managers", "StartGame", level.ToString());
		EngineHost.Run(6f);
	}

	public void Dispose()
	{
		Assert.Empty(EngineHost.Exceptions);
		EngineHost.Reset();
		Directory.Delete(dataPath, true);
	}
}
