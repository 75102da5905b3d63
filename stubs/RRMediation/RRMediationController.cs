// Stand-in for the ad mediation layer: rewarded videos, the offer wall and banners, with the reward left pending.
using System;
using RRPlugin;
using UnityEngine;

namespace RRMediation
{
	public enum eSceneAdSize { BANNER, SMART_BANNER, INTERSTITAL }

	public class RRMediationController
	{
		internal static RRMediationController instance;
		public int RewardAmount = 125;
		public bool RewardSupport = true;
		/// <summary>Set by a test: the next video shown is cancelled by the player.</summary>
		public bool CancelNextVideo;
		int pendingReward;
		bool videoLoaded;

		public event Action videoAdReadyEevent;
		public event Action videoAdRequestFailedEevent;
		public event Action videoAdRequestCancelledEvent;
		public event Action offerRequestFinishedEevent;
		public event Action offerRequestFailedEevent;
		public event Action pendingRewardReceivedEvent;
		public event Func<eSceneAdSize> getBannerTypeForScene;

		public static RRMediationController INSTANCE { get { return instance ?? (instance = new RRMediationController()); } }

		public static bool IsVaild()
		{
			return INSTANCE != null;
		}

		static bool Online { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

		void Say(string line)
		{
			RRPlugins.GetInstance().Log.Add(line);
			Console.WriteLine(line);
		}

		public bool HasRewardSupport()
		{
			return RewardSupport;
		}

		public bool IsVideoAdLoaded()
		{
			return videoLoaded;
		}

		public void RequestRichMedia(bool rewarded)
		{
			if (!Online)
			{
				Say("[ads] video request failed: offline");
				videoAdRequestFailedEevent?.Invoke();
				return;
			}
			videoLoaded = true;
			videoAdReadyEevent?.Invoke();
		}

		public void ShowVideoAd()
		{
			videoLoaded = false;
			if (CancelNextVideo)
			{
				CancelNextVideo = false;
				Say("[ads] video cancelled");
				videoAdRequestCancelledEvent?.Invoke();
				return;
			}
			Say("[ads] video watched: reward " + RewardAmount);
			pendingReward += RewardAmount;
			pendingRewardReceivedEvent?.Invoke();
		}

		public void RequestOffer()
		{
			Say("[ads] offer wall requested");
		}

		public void ShowOffer()
		{
			if (!Online)
			{
				Say("[ads] offer wall failed: offline");
				offerRequestFailedEevent?.Invoke();
				return;
			}
			Say("[ads] offer wall done: reward " + RewardAmount);
			pendingReward += RewardAmount;
			offerRequestFinishedEevent?.Invoke();
		}

		public void ShowBannerAd()
		{
			Say("[ads] banner " + (getBannerTypeForScene == null ? eSceneAdSize.BANNER : getBannerTypeForScene()));
		}

		/// <summary>Hands the pending reward over and clears it; 0 when none is pending.</summary>
		public int TakePendingReward()
		{
			int reward = pendingReward;
			pendingReward = 0;
			return reward;
		}
	}
}
