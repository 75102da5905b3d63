/*
 * Opens the track selection and shop scenes through Play.Open and checks the text dump that
 * Host.Show returns. A fresh profile opens on Pine Valley with the tutorial offer, and the shop
 * opens on the EXP page with the items page absent.
 */
using Example;
using RR_SnowboardGame;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void TrackScreenOpensOnTheCurrentTrackWithTheTutorialOffer()
		{
			Play.Open(Host.TRACK_SELECTION);
			string screen = Host.Show();
			Assert.Contains("NAME \"Rider\"", screen);
			Assert.Contains("TITLE_TEXT \"Pine Valley\"", screen);
			Assert.Contains("COMPLETED_TEXT \"0/5\"", screen);
			Assert.Contains("AVAILABLE_TEXT \"Available\"", screen);
			// The tutorial offer appears here because this open does not mark the track selection
			// tip as shown.
			Assert.Contains("TITLE_TEXT \"Tutorial\"", screen);
		}

		[Fact]
		public void ShopOpensOnTheExpPageWithTheDoubleExpTip()
		{
			Play.Open(SnowboardConst.SKATE_SHOP);
			string screen = Host.Show();
			Assert.Contains("PTS \"0 EXP\"", screen);
			Assert.Contains("TAB_EXP \"EXP\" [ON]", screen);
			Assert.Contains("TAB_ITEMS \"Items\" [OFF]", screen);
			Assert.Contains("BTN_PACK_EXP_8", screen);
			Assert.DoesNotContain("PAGE_ITEMS", screen);
			Assert.Contains("BODY_TEXT \"Tip: the Double EXP item", screen);
		}
	}
}
