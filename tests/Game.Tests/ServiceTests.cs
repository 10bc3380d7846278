// The services: purchases (billing answers unpaid; only a test's own call sells), rewarded and interstitial ads,
// analytics events and the links.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Checks purchases, ads, analytics and links by reading the host's printed lines (purchase:,
    /// ad:, analytics:, url:) together with GameController's state. A store purchase started from
    /// the game answers PurchasingUnavailable, so nothing unlocks until the test calls Sell, which
    /// passes the product to Purchaser.ProcessPurchase; "wait 1" then lets the game act on the
    /// sale. Most tests begin with StartAtMenu, so the game opens on the main menu and not on
    /// lvl_1's intro. The interstitial tests follow AdMob.show_culldown across deaths and finishes,
    /// and Burn is a fixed path into a fire on lvl_4 that ends with a death.
    /// </summary>
    public class ServiceTests : Play
    {
        // lvl_4: the battery lights the fire at (3,5) and the hero walks into it.
        static readonly string[] Burn = { "w", "w", "w", "d", "d", "w" };

        /// <summary>
        /// The tests check that this is off after each store answer, so the game is not left stuck
        /// on the wait screen.
        /// </summary>
        static bool Waiting { get { return GameController.Interface.post.wait.activeSelf; } }

        [Fact]
        public void ShopPurchaseFailsUnpaidUntilATestCompletesIt()
        {
            StartAtMenu();
            // next_hero moves to the hero at index 1, and buy_hero starts a store purchase for it.
            Run("press heroes", "press next_hero", "press buy_hero");
            Assert.Contains("purchase: com.example.rescue.char_01 failed: PurchasingUnavailable", Out);
            Assert.Equal("select_hero", Screen);
            Assert.False(Waiting);
            Assert.False(GameController.GAME.CHARS[1].opened);
            // Neither the direct purchase_char call nor the set command leaves hero 1 open or
            // checkpoints unlocked, which the next assert checks.
            Run("call player.purchase_char 1", "set player.unlock_checkpoints true");
            Assert.False(GameController.GAME.CHARS[1].opened || GameController.Player.unlock_checkpoints);

            Sell("char_01");
            // After the sale, the hero is opened and selected as the current hero, the analytics
            // event is sent and the wait screen is gone.
            Run("wait 1");
            Assert.True(GameController.GAME.CHARS[1].opened);
            Assert.Equal(1, GameController.Player.cur_hero);
            Assert.Contains("analytics: purchase_charactermedic", Out);
            Assert.False(Waiting);

            // A new boot on the same folder shows that the sale was saved.
            Start();
            Assert.True(GameController.GAME.CHARS[1].opened);
            Assert.Equal(1, GameController.Player.cur_hero);
        }

        [Fact]
        public void FailedCancelledAndRestoredPurchasesUnlockNothing()
        {
            StartAtMenu();
            Run("press settings", "press unlock_checkpoints", "press buy_unlock_cp");
            Assert.Contains("purchase: com.example.rescue.unlock_checkpoints failed: PurchasingUnavailable", Out);
            Assert.Equal("purchase_noADS", Screen);
            Assert.False(Waiting);

            // The store's other answer: the buyer cancelled.
            GameController.Interface.post.wait.SetActive(true);
            // The wait screen is turned on by hand first, so the assert that follows shows that
            // the cancel answer turns it off.
            GameController.Purchaser.OnPurchaseFailed(UnityPurchasing.controller.products.WithID("com.example.rescue.unlock_checkpoints"), PurchaseFailureReason.UserCancelled);
            Run("wait 1");
            Assert.False(Waiting);
            Assert.Equal("purchase_noADS", Screen);

            // Not an Apple platform: no store restore is asked, the failure path takes the wait screen away.
            Run("call Purchaser.RestorePurchases");
            Assert.DoesNotContain("purchase:", Out);
            Assert.False(Waiting);
            Assert.Equal("purchase_noADS", Screen);

            Assert.False(GameController.Player.unlock_checkpoints);
            Assert.DoesNotContain(GameController.GAME.CHARS.Skip(1), c => c.opened);
            // The refused unlock is saved as 0.
            Assert.Contains("unlock_checkpoints\t0", Prefs);
        }

        [Fact]
        public void CompletedCheckpointUnlockOpensTheLevelsCheckpointsAndIsSaved()
        {
            StartAtMenu();
            // On lvl_3 the checkpoint screen's unlock-all button leads to the store purchase;
            // nothing unlocks while the store answers unpaid.
            Run("call GameController.load_level lvl_3", "call GameUi.show_group checkpoint_screen", "press checkpoint_unlock_all", "press buy_unlock_cp");
            Assert.False(GameController.Player.unlock_checkpoints);

            Sell("unlock_checkpoints");
            Run("wait 1");
            Assert.True(GameController.Player.unlock_checkpoints);
            Assert.Equal("game_level", Screen);
            Assert.True(GameController.Player.use_checkpoint);
            // The Where keeps fobjs that still exist and carry a checkpoint, and each of those
            // checkpoints must now be open.
            Assert.All(GameController.GAME.level.FOBJS.Where(f => f && f.is_checkpoint), f => Assert.True(f.is_checkpoint.opened));
            Assert.Contains("unlock_checkpoints\t1", Prefs);

            Start();
            Assert.True(GameController.Player.unlock_checkpoints);
        }

        [Fact]
        public void RewardedAdsPayCoinsCheckpointAndDailyContinue()
        {
            StartAtMenu();
            Run("press buy_coins", "press watch_ad");
            Assert.Contains("ad: rewarded", Out);
            Assert.Contains("analytics: ad_rewarded_coins", Out);
            // The coins start at 0, so after one ad they equal the reward amount.
            Assert.Equal(GameController.Player.ad_rewarded_cost, Coins);

            // The checkpoint ad puts the hero back in the level from the checkpoint at (1,0,1) and
            // records one opened checkpoint.
            Run("press coins_back", "call GameController.load_level lvl_3", "call GameUi.show_group checkpoint_screen", "press checkpoint_ad");
            Assert.Contains("analytics: ad_rewarded_checkpoint", Out);
            Assert.Equal("game_level", Screen);
            Assert.True(GameController.Player.use_checkpoint);
            Assert.Equal(new Vector3(1, 0, 1), GameController.Player.checkpoint);
            Assert.Single(GameController.Player.opened_checkpoints);

            // The continue ad on the daily level rebuilds it and turns off use_last_pos.
            Run("call GameController.load_level daily", "call GameUi.show_group continue_daily", "press continue_ad");
            Assert.Contains("analytics: ad_rewarded_continue_daily", Out);
            Assert.Contains("build daily", Out);
            Assert.False(GameController.Player.use_last_pos);
            Assert.Equal("game_level", Screen);
        }

        [Fact]
        public void RewardedIgnoresUnknownNamesAndASecondRequestWhileOneRuns()
        {
            StartAtMenu();
            my_UnityAds ads = GameController.Uads;
            // An unknown ad name is ignored: no ad line is printed and no coins are paid.
            Run("call my_UnityAds.show_rewarded gems");
            Assert.DoesNotContain("ad:", Out);
            Assert.Equal(0, Coins);

            // While the coins ad runs, another request for it comes in.
            int asked = 0;
            // When the coins ad is ready, the listener asks for the same ad again while it is
            // running; the counter makes it ask only once.
            ads.rewardeds.First(r => r.name == "coins").if_ready.AddListener(() => { if (asked++ == 0) ads.show_rewarded("coins"); });
            Run("press buy_coins", "press watch_ad");
            // Only one ad is shown and the reward is paid once, so the second request is dropped.
            Assert.Single(Out.Split('\n'), l => l.Contains("ad: rewarded"));
            Assert.Equal(GameController.Player.ad_rewarded_cost, Coins);
            // When the ad ends, the current rewarded ad is cleared to an empty name.
            Assert.Equal("", ads.cur_rewarded.name);
        }

        [Fact]
        public void InterstitialShowsAtEverySecondDeathThenTheDeadScreen()
        {
            StartAtMenu();
            Run("call GameController.load_level lvl_4");
            // First death: the count moves to 1 and no interstitial is shown before the dead
            // screen.
            Run(Burn);
            Assert.Equal("dead_screen", Screen);
            Assert.Equal(1, GameController.AdMob.show_culldown);
            Assert.DoesNotContain("ad: interstitial\n", Out);

            Run("press restart");
            // Second death: the interstitial is shown and the count is 2.
            Run(Burn);
            Assert.Contains("ad: interstitial\n", Out);
            Assert.Equal("dead_screen", Screen);
            Assert.Equal(2, GameController.AdMob.show_culldown);

            // The shown ad is used up: the next count of 1 requests a new one.
            Run("press restart");
            Run(Burn);
            // Third death: the count is back to 1 and only a new ad load is printed.
            Assert.Contains("ad: interstitial loaded", Out);
            Assert.DoesNotContain("ad: interstitial\n", Out);
            Assert.Equal(1, GameController.AdMob.show_culldown);
        }

        [Fact]
        public void FinishesCountTheCooldownAfterLevelThreeUnlessCheckpointsAreBought()
        {
            StartAtMenu();
            // With cur_level at 3, a finish leaves the count at 2 and does not show an ad.
            Run("call GameController.load_level lvl_4", "set player.cur_level 3", "call player.check_rate_before_fin_screen");
            Assert.Equal("fin_level_screen", Screen);
            Assert.Equal(2, GameController.AdMob.show_culldown);

            // From cur_level 5 on, finishes count: the first one sets 1, and the second shows the
            // ad and sets 2 again. The level screen is shown before each direct finish call.
            Run("set player.cur_level 5", "call GameUi.show_group game_level", "call player.check_rate_before_fin_screen");
            Assert.Equal(1, GameController.AdMob.show_culldown);
            Run("call GameUi.show_group game_level", "call player.check_rate_before_fin_screen");
            Assert.Contains("ad: interstitial\n", Out);
            Assert.Equal("fin_level_screen", Screen);
            Assert.Equal(2, GameController.AdMob.show_culldown);

            // Once checkpoints are bought, two more finishes show no ad and the count stays at 2.
            Sell("unlock_checkpoints");
            Run("call GameUi.show_group game_level", "call player.check_rate_before_fin_screen",
                "call GameUi.show_group game_level", "call player.check_rate_before_fin_screen");
            Assert.DoesNotContain("ad: interstitial", Out);
            Assert.Equal(2, GameController.AdMob.show_culldown);
        }

        [Fact]
        public void AnalyticsEventsCarryTheNamesTheGameGives()
        {
            Start();
            // From (1,1) up three and right four: the victim is saved but the coin is not, and the
            // game returns to the main menu.
            Run("w", "w", "w", "d", "d", "d", "d");
            Assert.Contains("analytics: fin_lvl_1 total_lvl_coins=1 saved_lvl_coins=0 total_lvl_victims=1 saved_lvl_victims=1", Out);
            Assert.Equal("main_menu", Screen);

            Run("press buy_coins", "press watch_ad");
            Assert.Contains("analytics: ad_rewarded_coins", Out);
            // Coins are stored encoded, so the set command is given EncodeId(30) before the hero
            // is bought for coins.
            Run("set player.coins " + GameController.EncodeId(30), "press coins_back", "press heroes", "press next_hero", "press buy_for_coins");
            Assert.Contains("analytics: unlock_character_medic", Out);
            // The next hero is bought through a completed store sale, which sends its own purchase
            // event.
            Sell("char_02");
            Run("wait 1");
            Assert.Contains("analytics: purchase_charactergunner", Out);

            // A move on lvl_3 sends the screen_vertical event.
            Run("press hero_back", "call GameController.load_level lvl_3", "d");
            Assert.Contains("analytics: screen_vertical", Out);
            Run("call GameController.load_level lvl_4");
            Run(Burn);
            // A death on lvl_4 sends the fail event, which carries a position.
            Assert.Contains("analytics: fail_lvl_4 position=", Out);
        }

        [Fact]
        public void LinksOpenTheirAddresses()
        {
            StartAtMenu();
            Run("press more_games");
            // Each check ends at the newline, so the line must show exactly this address and
            // nothing longer.
            Assert.Contains("url: https://play.google.com/store/apps/developer?id=Example+Studio\n", Out);
            Run("press HR2_link");
            Assert.Contains("url: https://play.google.com/store/apps/details?id=com.example.promo\n", Out);
            Run("press settings", "press rate_us");
            // The rate link is matched by pattern, and its last part is taken from
            // LINKS.rate_android.
            Assert.Matches(@"url: market://details\?id=com\.\w+\." + GameController.LINKS.rate_android + "\n", Out);
            Run("press studio_site");
            Assert.Contains("url: https://studio.example/\n", Out);
            Run("press twitter");
            Assert.Contains("url: https://twitter.com/ExampleStudio\n", Out);
        }
    }
}
