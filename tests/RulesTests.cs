/*
 * Checks game rules mostly by calling the game's classes directly: the ways tracks unlock,
 * progress unlocks, track order within a mode, EXP multipliers and unlimited EXP, achievement
 * payout, what each store product sets, the layout set chosen by screen size and popup queueing.
 * Most tests open a scene through Play.Open first; the EXP test builds a bare profile instead.
 */
using System;
using System.Linq;
using RR_GameplayFramework;
using RR_SnowboardGame;
using RR_SnowboardGame.UI;
using RRPlugin;
using RRPluginTypes;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class RulesTests
	{
		static SnowboardLevelDefinition Level(string id)
		{
			return SnowboardGameDatabase.Instance.GetLevelDefinition(id);
		}

		[Fact]
		public void EachUnlockKindHasItsOwnWay()
		{
			Play.Open(SnowboardConst.MAIN_MENU);
			SnowboardPlayerProfile profile = Play.Profile;
			Assert.True(Level("track_01").IsUnlocked(profile));
			Assert.False(Level("track_02").IsUnlocked(profile));
			profile.progressUnlockedLevels.Add("track_04");
			// Being listed in progressUnlockedLevels is expected not to open track_04; only the
			// purchase on the next line does.
			Assert.False(Level("track_04").IsUnlocked(profile));
			profile.AddNewLevelPurchase("track_04");
			Assert.True(Level("track_04").IsUnlocked(profile));
			// _bool_prof_q1 alone is expected to open track_03.
			profile._bool_prof_q1 = true;
			Assert.True(Level("track_03").IsUnlocked(profile));
		}

		[Fact]
		public void ProgressUnlocksOnlyTheTrackAfterACompletedOneAndOnlyOnce()
		{
			Play.Open(SnowboardConst.MAIN_MENU);
			SnowboardPlayerProfile profile = Play.Profile;
			TrackSelectionHandlerHelper helper = SnowboardMenuHelper.Instance.TrackSelectionHandlerHelper;
			Play.CompleteObjectives(profile, "track_02");
			// With one of its five objectives removed, track_02 counts as not completed, so no
			// unlock may follow.
			profile.completedObjectives.RemoveAt(0);
			SnowboardConst.NextLevelUnlock(profile, eSnowboardGameMode.Freeride);
			Assert.Empty(profile.progressUnlockedLevels);
			Play.CompleteObjectives(profile, "track_03");
			SnowboardConst.NextLevelUnlock(profile, eSnowboardGameMode.Freeride);
			Assert.Empty(profile.progressUnlockedLevels);
			Play.CompleteObjectives(profile, "track_01");
			SnowboardConst.NextLevelUnlock(profile, eSnowboardGameMode.Freeride);
			SnowboardConst.NextLevelUnlock(profile, eSnowboardGameMode.Freeride);
			Assert.Equal(new[] { "track_02" }, profile.progressUnlockedLevels);
			Assert.True(helper.SESSION_HAS_NEW_TRACK);
			Assert.Equal("track_02", helper.NEW_UNLOCKED_TRACK);
			// 4 is the five objectives added for track_02 less the one removed.
			Assert.Equal(4, Level("track_02").GetAchievementUnlockedCount(profile));
		}

		[Fact]
		public void TracksAreOrderedWithinTheirMode()
		{
			Play.Open(SnowboardConst.MAIN_MENU);
			SnowboardGameDatabase database = SnowboardGameDatabase.Instance;
			// Freeride holds four tracks and Tutorial none; Freeride indexes 0 to 3 must give the
			// IDs in numeric order.
			Assert.Equal(4, database.GetModeLevelCount(eSnowboardGameMode.Freeride));
			Assert.Equal(0, database.GetModeLevelCount(eSnowboardGameMode.Tutorial));
			Assert.Equal(new[] { "track_01", "track_02", "track_03", "track_04" },
				Enumerable.Range(0, 4).Select(i => database.GetOrderedLevelDefinition(i, eSnowboardGameMode.Freeride, false).ID));
		}

		[Fact]
		public void GeneratorsMultiplyRewardsAndUnlimitedExpKeepsTheBalance()
		{
			SnowboardPlayerProfile profile = new SnowboardPlayerProfile();
			Assert.Equal(100, SnowboardEXPGenerator.GetEXPReward(profile, 100));
			profile._bool_prof_v2 = true;
			// 100 doubles to 200 with _bool_prof_v2, and reaches 400 once _bool_prof_p2 is also
			// set, so the two multiply.
			Assert.Equal(200, SnowboardEXPGenerator.GetEXPReward(profile, 100));
			profile._bool_prof_p2 = true;
			Assert.Equal(400, SnowboardEXPGenerator.GetEXPReward(profile, 100));
			profile.AddEXP(1000);
			profile.RemoveEXP(300);
			Assert.Equal(700, profile.profileEXP);
			profile._bool_prof_p3 = true;
			// 1000 less 300 gives 700; once _bool_prof_p3 is set, a further RemoveEXP leaves the
			// 700 untouched.
			profile.RemoveEXP(300);
			Assert.Equal(700, profile.profileEXP);
		}

		[Fact]
		public void AnAchievementIsRecordedAndPaidOnceAndAnEmptyQueueRaisesNothing()
		{
			Play.Open(SnowboardConst.MAIN_MENU);
			int raised = 0;
			Action<int> count = exp => raised += exp;
			// The event is static and Engine.Reset does not clear it, so finally removes the
			// handler even when an assertion fails.
			SnowboardAchievementController.OnAchievementQueueComplete += count;
			try
			{
				SnowboardPlayerProfile profile = Play.Profile;
				RRAchievement[] achievements = SnowboardGameDatabase.Instance.AchievementDefinitions.Select(go => go.GetComponent<RRAchievement>()).ToArray();
				Assert.Equal(new[] { true, false, false }, achievements.Select(a => a.IsUnlocked(profile)));
				Assert.True(achievements[0].IsUnlocked(profile));
				SnowboardAchievementController.instance.GetAchievement();
				// The second call meets an empty queue: the total stays at the first call's 250
				// and ach_first_track is recorded once.
				SnowboardAchievementController.instance.GetAchievement();
				Assert.Equal(250, raised);
				Assert.Equal(new[] { "ach_first_track" }, profile.unlockedAchievements);
			}
			finally
			{
				SnowboardAchievementController.OnAchievementQueueComplete -= count;
			}
		}

		[Fact]
		public void EachPaidProductSetsOnlyItsOwnProfileState()
		{
			foreach (ProductDefinition product in PluginDatabase.Instance.Products)
			{
				Play.Open(SnowboardConst.MAIN_MENU);
				SnowboardPlayerProfile profile = Play.Profile;
				string paid = null;
				Action<string, int> done = (id, exp) => paid = id + ":" + exp;
				SnowboardPluginHandler.productPurchasedDone += done;
				SnowboardPluginHandler.GetInstance.IAPPopupEnabled = true;
				RRPlugins.GetInstance().IAP.NextAnswer = RRStore.Answer.Paid;
				RRPlugins.GetInstance().IAP.PurchaseProduct(product.ProductKey, 1);
				// Removed before the asserts so that a failing one cannot leave this handler on
				// the static event.
				SnowboardPluginHandler.productPurchasedDone -= done;
				Assert.Equal(product.ProductKey + ":" + product.EXP, paid);
				bool[] state = { profile._bool_prof_p1, profile._bool_prof_p2, profile._bool_prof_p3, profile._bool_prof_f1(), profile._bool_prof_f2(), profile._bool_prof_f3() };
				// Relies on the six item keys following DOUBLE_EXP_GENERATOR_1 in the order of the
				// state array. DOUBLE_EXP_GENERATOR_1 + 1 gives item 1, so only _bool_prof_p2 may
				// be set and no EXP added; an earlier key gives a negative item, so no flag is set
				// and exactly the product's EXP is added.
				int item = (int)product.Key - (int)IAPKeys.ProductKeys.DOUBLE_EXP_GENERATOR_1;
				Assert.Equal(Enumerable.Range(0, 6).Select(i => i == item), state);
				Assert.Equal(item < 0 ? product.EXP : 0, profile.profileEXP);
			}
		}

		[Fact]
		public void TheLayoutSetFollowsTheScreenShape()
		{
			Play.Open(SnowboardConst.MAIN_MENU);
			// 960 comes from the 960 × 640 screen Engine.Reset sets; 1024 × 768 and 1136 × 640
			// must each give their own width.
			Assert.Equal("960", SnowboardConst.GetResolutionText());
			Screen.width = 1024;
			Screen.height = 768;
			Assert.Equal("1024", SnowboardConst.GetResolutionText());
			Screen.width = 1136;
			Screen.height = 640;
			Assert.Equal("1136", SnowboardConst.GetResolutionText());
		}

		[Fact]
		public void APopupAskedForWhileAnotherIsOpenWaitsItsTurn()
		{
			Play.Open(Example.Host.TRACK_SELECTION, p => p.SetHasShownTrackSelectionHandlerTip(true));
			PopUpController.GetInstance().ShowSmallInfoPopup("first", "one");
			PopUpController.GetInstance().ShowLargeInfoPopup("second", "two");
			// The large popup asked for second waits: the first stays up until its OK, then the
			// second shows, and after its OK none is open.
			Assert.Equal("first", Play.Text("POPUP/BODY_TEXT"));
			Play.Tap("POPUP/BTN_OK");
			Assert.Equal("second", Play.Text("POPUP/BODY_TEXT"));
			Play.Tap("POPUP/BTN_OK");
			Assert.False(PopUpController.GetInstance().IsOpen);
		}
	}
}
