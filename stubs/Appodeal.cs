// Stand-in for the Appodeal ads SDK: no network, no real ads; an ad "shown" is a line on the host's screen.
using System.Linq;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
	public interface IRewardedVideoAdListener
	{
		void onRewardedVideoLoaded();
		void onRewardedVideoFailedToLoad();
		void onRewardedVideoShown();
		void onRewardedVideoFinished(int amount, string name);
		void onRewardedVideoClosed();
	}
}

namespace AppodealAds.Unity.Api
{
	public static class Appodeal
	{
		public const int INTERSTITIAL = 1;
		public const int SKIPPABLE_VIDEO = 2;
		public const int REWARDED_VIDEO = 8;

		// The reward a finished rewarded video reports.
		const int REWARD_AMOUNT = 1;
		const string REWARD_NAME = "reward";

		static readonly (int type, string name)[] types =
		{
			(INTERSTITIAL, "INTERSTITIAL"), (SKIPPABLE_VIDEO, "SKIPPABLE_VIDEO"), (REWARDED_VIDEO, "REWARDED_VIDEO")
		};

		static int loaded;
		static int confirmed;
		static IRewardedVideoAdListener rewardedListener;

		static Appodeal()
		{
			EngineHost.Resetting += () =>
			{
				loaded = 0;
				confirmed = 0;
				rewardedListener = null;
			};
		}

		// The given types are loaded at once (and stay loaded: a shown ad is replaced by the next).
		public static void initialize(string appKey, int adTypes)
		{
			loaded |= adTypes;
		}

		public static bool isLoaded(int adTypes)
		{
			return (loaded & adTypes) != 0;
		}

		// A skippable video is shown only once confirmed.
		public static void confirm(int adTypes)
		{
			confirmed |= adTypes;
		}

		public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
		{
			rewardedListener = listener;
		}

		public static bool show(int adTypes)
		{
			return show(adTypes, null);
		}

		// Shows the first loaded type among those asked; false when none is.
		public static bool show(int adTypes, string placement)
		{
			foreach (var (type, name) in types.Where(t => (adTypes & t.type) != 0))
			{
				if ((loaded & type) == 0 || (type == SKIPPABLE_VIDEO && (confirmed & type) == 0))
					continue;
				EngineHost.Print("Ad shown: " + name + (placement != null ? " [" + placement + "]" : ""));
				if (type == REWARDED_VIDEO && rewardedListener != null)
				{
					rewardedListener.onRewardedVideoShown();
					rewardedListener.onRewardedVideoFinished(REWARD_AMOUNT, REWARD_NAME);
					rewardedListener.onRewardedVideoClosed();
				}
				return true;
			}
			return false;
		}
	}
}
