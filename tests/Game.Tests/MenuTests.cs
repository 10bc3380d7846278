// Menus: main menu and level groups, laboratory, hero shop, settings, pause and exit, rate prompt.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Drives the menus by pressing buttons by name and reads state from GameUi (Ui) and the player
    /// record (Pl). Screen gives the group on show and Prefs the saved keys with tab-separated
    /// values.
    /// </summary>
    public class MenuTests : Play
    {
        static GameUi Ui { get { return GameController.Interface; } }
        static player Pl { get { return GameController.Player; } }

        /// <summary>The first start plays lvl_1; its outro (the trigger by the copter) reports it and ends on the menu.</summary>
        void Level1Outro()
        {
            Start();
            // Walking to the copter finishes lvl_1, so cur_level becomes 2 and one victim counts
            // as saved.
            Run("w", "w", "w", "d", "d", "d", "d");
        }

        /// <summary>Progress set as the Inspector would, and the group's buttons built again by the group arrows.</summary>
        void SetLevel(int level)
        {
            // set writes the field directly without redrawing the level buttons; moving to a
            // neighbouring group and back redraws them.
            Run("set player.cur_level " + level);
            // Group 0 has no previous group, as its prev arrow is disabled, so it goes next then
            // back; any other group goes back then next.
            if (Pl.cur_levels_group == 0) Run("press next_group", "press prev_group");
            else Run("press prev_group", "press next_group");
        }

        [Fact]
        public void MainMenuShowsProgressAndWalksTheGroups()
        {
            Level1Outro();
            Assert.Equal("main_menu", Screen);
            Assert.Equal(2, Pl.cur_level);
            Assert.Equal("0", Ui.coins_count.text);
            Assert.Equal("1", Ui.opened_victims.text);
            Assert.Same(GameController.GAME.CHARS[0].skin, Ui.hero_skin.material);
            Assert.Equal("SECTOR 1", Ui.level_lable.text);
            // The printed button row lists levels 1 and 2 once lvl_1 is passed.
            Assert.Contains(" 1 2\n", Out.Replace("\r", ""));
            // lvl_1 passed with its coin left behind: the unfinished mark with the coin icon only
            GameUi._level_UI first = Ui.level_UI[0];
            Assert.Equal("-1-", first.lableTXT.text);
            Assert.True(first.not_fin.activeSelf && !first.fin.activeSelf);
            Assert.True(first.not_fin.transform.GetChild(0).gameObject.activeSelf);
            Assert.False(first.not_fin.transform.GetChild(1).gameObject.activeSelf);
            // Level 2 is playable and marked by the small copter; level 3 stays locked.
            Assert.True(Ui.level_UI[1].BTN.interactable && Ui.copter_small.gameObject.activeSelf);
            Assert.False(Ui.level_UI[2].BTN.interactable);
            Assert.False(Ui.prev_levels_group.interactable);

            Run("press next_group");
            Assert.Equal("SECTOR 2", Ui.level_lable.text);
            Assert.False(Ui.in_developing.activeSelf);
            // The third group has no levels yet: SOON, in_developing shown, no level buttons and
            // no next arrow.
            Run("press next_group");
            Assert.Equal("SOON", Ui.level_lable.text);
            Assert.True(Ui.in_developing.activeSelf);
            Assert.False(Ui.next_levels_group.interactable);
            Assert.DoesNotContain(Ui.level_UI, l => l.BTN.gameObject.activeSelf);
            // Back in the first group, pressing 2 loads lvl_2.
            Run("press prev_group", "press prev_group", "press 2");
            Assert.Equal("game_level", Screen);
            Assert.Equal("lvl_2", GameController.GAME.level.name);
        }

        [Fact]
        public void LevelButtonsNumberAcrossGroupsAndFinishingCountsThere()
        {
            StartAtMenu();
            SetLevel(6);
            // lvl_6 needs every victim of lvl_1 to lvl_5: its button shows the lock and opens the laboratory
            GameUi._level_UI sixth = Ui.level_UI[5];
            Assert.Equal("6", sixth.BTN.name);
            Assert.True(sixth.block.activeSelf);
            Assert.False(sixth.lableTXT.gameObject.activeSelf);
            // The lock counter reads 0/6: none of the victims it needs are saved yet.
            Assert.Equal("0/6", sixth.block.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text);
            Run("press 6");
            Assert.Equal("laboratory", Screen);
            // back on the menu, past daily_open_after_level, the daily opens first
            Run("press lab_back", "press daily_ok", "press next_group");
            // Buttons number on across groups: the second group starts at level 7, locked while
            // cur_level is 6.
            Assert.Equal("-7-", Ui.level_UI[0].lableTXT.text);
            Assert.False(Ui.level_UI[0].BTN.interactable);

            // With cur_level 7, finishing lvl_7 raises it to 8, marks its button finished and
            // saves cur_level.
            SetLevel(7);
            Run("press 7", "w", "s", "d", "d", "d", "d");
            Assert.Equal("main_menu", Screen);
            Assert.Contains("analytics: fin_lvl_7", Out);
            Assert.Equal(8, Pl.cur_level);
            Assert.True(Ui.level_UI[0].fin.activeSelf);
            Assert.Contains("cur_level\t8", Prefs);
            // a replay does not advance
            Run("press 7", "w", "s", "d", "d", "d", "d");
            Assert.Equal(8, Pl.cur_level);
        }

        [Fact]
        public void LevelSixOpensOnlyWhenEveryVictimBeforeItIsSaved()
        {
            StartAtMenu();
            // Four levels are recorded with one saved victim each, so the lvl_6 count depends on
            // lvl_2 alone.
            foreach (string level in new[] { "lvl_1", "lvl_3", "lvl_4", "lvl_5" })   // finished with their one victim
                Pl.saved_npc.Add(new player._global_progress { level = level, count = 1 });
            SetLevel(6);
            // lvl_2 evacuated with the victim (7,3) only; the one beyond the door (6,8) is left behind
            Run("press 2");
            Run("d w d d d d w w a a w w d d d d w w".Split(' '));
            // This first finish brings the rate prompt and, past the daily threshold, the daily
            // screen before 6 can be pressed.
            Run("press evacuate", "press rate_later", "press fin_menu", "press daily_ok", "press 6");
            Assert.Equal("laboratory", Screen);
            // 5/6: lvl_2 counts only the one victim taken out.
            Assert.Equal("5/6", Ui.LABscreen.lvl_block_count.text);
            // again with both victims: the lock is met
            Run("press lab_back", "press 2");
            Run("d w d d d d w w a a w w w d d d d w".Split(' '));
            // With both lvl_2 victims saved the lock is met; no rate prompt comes, as it was
            // already answered for this level and version.
            Run("press evacuate", "press fin_menu", "press 6");
            Assert.Equal("game_level", Screen);
            Assert.Equal("lvl_6", GameController.GAME.level.name);
        }

        [Fact]
        public void LaboratoryShowsSavedVictimsAndTheLevelTheyUnlock()
        {
            Level1Outro();
            // victim_block[5] set to 2 lowers the sixth level's lock to two victims, so the one
            // saved so far fills half of it.
            GameController.GAME.levels_group[0].victim_block[5] = 2;
            SetLevel(5);
            // load_next_level from lvl_5 leads to the locked lvl_6, which opens the laboratory
            // instead.
            Run("press 5", "call GameController.load_next_level");
            // the first time past daily_open_after_level the menu opens the daily instead
            Assert.Equal("daily_unlocked", Screen);
            Run("press daily_ok", "press 5", "call GameController.load_next_level");
            Assert.Equal("laboratory", Screen);
            var lab = Ui.LABscreen;
            Assert.Equal(1, lab.victims.Count(v => v.activeSelf));
            Assert.True(lab.screen_LVLblock.activeSelf);
            Assert.Equal("lvl 6 BLOCKED", lab.lvl_block_lable.text);
            Assert.Equal("1/2", lab.lvl_block_count.text);
            // 1 of 2 victims gives a bar scale of 0.5.
            Assert.Equal(0.5f, lab.lvl_block_bar.localScale.x, 3);
            // After 150 frames the lock panel gives way to the no-targets panel, with a click.
            Run("wait 150");
            Assert.False(lab.screen_LVLblock.activeSelf);
            Assert.True(lab.screen_no_targets.activeSelf);
            Assert.Contains("sound: click", Out);
        }

        [Fact]
        public void HeroShopBuysForCoinsAndTheNextLevelWearsTheHero()
        {
            StartAtMenu();
            // From hero 0, next_hero shows hero 1: not bought, at 30 coins.
            Run("press heroes", "press next_hero");
            Assert.Equal(1, Ui.NUI_select_hero.cur_shown);
            Assert.Contains("MEDIC", Ui.NUI_select_hero.name.text);
            Assert.Equal("30", Ui.NUI_select_hero.in_coin_cost.text);
            Assert.True(Ui.NUI_select_hero.not_purchased.activeSelf);
            // With 0 coins the buy opens the coin screen instead.
            Run("press buy_for_coins");
            Assert.Equal("add_coin_screen", Screen);
            Assert.Equal(0, Coins);
            // one rewarded ad worth the price (each save is slow on the stand-in's PlayerPrefs)
            Run("set player.ad_rewarded_cost 30", "press watch_ad", "press coins_back");
            // Leaving the coin screen returns to the shop on the same hero.
            Assert.Equal("select_hero", Screen);
            Assert.Equal(1, Ui.NUI_select_hero.cur_shown);
            // The buy spends all 30 coins, opens hero 1 and saves it under the key medic.
            Run("press buy_for_coins");
            Assert.Equal(0, Coins);
            Assert.True(GameController.GAME.CHARS[1].opened);
            Assert.True(Ui.NUI_select_hero.purchased.activeSelf);
            Assert.Contains("medic\t1", Prefs);
            // Choosing the hero makes the menu wear it, and the next level uses its skin material.
            Run("press choose_hero");
            Assert.Equal("main_menu", Screen);
            Assert.Equal(1, Pl.cur_hero);
            Assert.Same(GameController.GAME.CHARS[1].skin, Ui.hero_skin.material);
            Run("press 1");
            Assert.Equal("skin_medic", GameController.GAME.level.heroS.skin.sharedMaterial.name);
        }

        [Fact]
        public void HeroShopWrapsAroundAndFollowsTheJoystick()
        {
            StartAtMenu();
            Run("press heroes", "press prev_hero");
            // From hero 0, prev_hero wraps round to the last hero.
            int last = GameController.GAME.CHARS.Length - 1;
            Assert.Equal(last, Ui.NUI_select_hero.cur_shown);
            Assert.Contains("CHIEF", Ui.NUI_select_hero.name.text);
            Assert.True(Ui.NUI_select_hero.power_up.activeSelf);
            Assert.Equal(3, Ui.NUI_select_hero.i_life.Count(i => i.activeSelf));
            // From the last hero, next_hero wraps back to 0.
            Run("press next_hero");
            Assert.Equal(0, Ui.NUI_select_hero.cur_shown);
            Assert.True(Ui.NUI_select_hero.purchased.activeSelf);
            Assert.Equal(1, Ui.NUI_select_hero.i_life.Count(i => i.activeSelf));
            // the joystick steps against its arrow: left shows the next hero, right the previous
            Run("a");
            Assert.Equal(1, Ui.NUI_select_hero.cur_shown);
            // Two right presses from hero 1 step back past 0 to the last hero.
            Run("d", "d");
            Assert.Equal(last, Ui.NUI_select_hero.cur_shown);
            // Leaving with hero_back keeps cur_hero unchanged, whatever was shown.
            Run("press hero_back");
            Assert.Equal("main_menu", Screen);
            Assert.Equal(0, Pl.cur_hero);
        }

        [Fact]
        public void FinishScreenOffersAHeroAndOpensTheShopOnIt()
        {
            StartAtMenu();
            // fin_level, as the lift ends a level (after the lift the evacuation event holds the queue for 900 frames)
            Run("set player.cur_level 4", "press 1", "call GameController.fin_level");
            Assert.Equal("fin_level_screen", Screen);
            Assert.True(Ui.FS_get_char.activeSelf);
            // The offered hero's index is parsed from the FS_npc object's name, so that name must
            // be a number.
            int offered = int.Parse(Ui.FS_npc.name);
            Assert.False(GameController.GAME.CHARS[offered].opened);
            // get_char opens the shop on that same, still unbought, hero.
            Run("press get_char");
            Assert.Equal("select_hero", Screen);
            Assert.Equal(offered, Ui.NUI_select_hero.cur_shown);
            Assert.True(Ui.NUI_select_hero.not_purchased.activeSelf);
        }

        [Fact]
        public void SettingsSwitchAndAreSavedAndAppliedInTheLevel()
        {
            StartAtMenu();
            // Each setting is switched once from its default.
            Run("press settings", "press sound", "press music", "press dpad_control", "press flip_controls", "press lock_orientation");
            Assert.False(Pl.enable_sound || Pl.enable_music);
            Assert.True(Ui.sets_screen.sound_off.activeSelf && Ui.sets_screen.music_off.activeSelf);
            Assert.True(Pl.enable_dpad && Pl.flip_control);
            Assert.False(Ui.controls.Dpad.interactable);
            Assert.Equal(-1f, Ui.controls.flip_c.localScale.x);
            // lock_orientation ends at hold_orientation 2, with landscape-left autorotation off.
            Assert.Equal(2, Pl.hold_orientation);
            Assert.False(UnityEngine.Screen.autorotateToLandscapeLeft);

            // quit followed by Start shows the settings were saved and read back.
            Run("quit");
            Start();
            Assert.False(Pl.enable_sound || Pl.enable_music);
            Assert.True(Pl.enable_dpad && Pl.flip_control);
            Assert.Equal(2, Pl.hold_orientation);
            Run("press heroes");
            Assert.DoesNotContain("sound:", Out);
            // After 30 frames in the level the ambient volume is 0 and the log reports the music
            // off.
            Run("press hero_back", "press 1", "tap 1 1", "wait 30");
            Assert.Equal(0f, GameController.GAME.audio.ambient.volume);
            Assert.Contains("music: off", Out);
            Assert.True(Ui.game_level.D_pad.activeSelf);
            Assert.False(Ui.game_level.swiper.activeSelf);
            // flipped: the pad sits on the left anchor, the items on the right
            Assert.Same(Ui.screen_control.left, Ui.screen_control.Dpad.parent);
            Assert.Same(Ui.screen_control.Right, Ui.it_shotgun.transform.parent);

            // Switching sound and music back on from pause: after 30 frames the ambient volume is
            // above 0.5 and presses click again.
            Run("press pause", "press pause_settings", "press sound", "press music", "press settings_back", "press play", "wait 30");
            Assert.True(GameController.GAME.audio.ambient.volume > 0.5f);
            Run("press pause");
            Assert.Contains("sound: click", Out);
        }

        [Fact]
        public void ResetWipesProgressButKeepsPurchases()
        {
            Level1Outro();
            var iap = GameController.Purchaser;
            // Purchases 0 and 2 are fed through ProcessPurchase as the store delivers them,
            // unlocking checkpoints and hero 2.
            foreach (int i in new[] { 0, 2 })
                iap.ProcessPurchase(new PurchaseEventArgs(UnityPurchasing.controller.products.WithID(iap.products[i].ID)));
            Assert.True(Pl.unlock_checkpoints && GameController.GAME.CHARS[2].opened);
            // Reset returns to the lvl_1 cutscene with cur_level 1 and no saved victims. The
            // bought items stay, both in memory and in the prefs.
            Run("press settings", "press reset_game");
            Assert.Equal("cutscene_01", Screen);
            Assert.Equal("lvl_1", GameController.GAME.level.name);
            Assert.Equal(1, Pl.cur_level);
            Assert.Empty(Pl.saved_npc);
            Assert.True(Pl.unlock_checkpoints && GameController.GAME.CHARS[2].opened);
            Assert.Contains("cur_level\t1", Prefs);
            Assert.Contains("gunner\t1", Prefs);
            Assert.Contains("unlock_checkpoints\t1", Prefs);
        }

        [Fact]
        public void PauseShowsTheLevelAndEscapeAsksBeforeQuitting()
        {
            StartAtMenu();
            Run("press 1", "tap 1 1", "press pause");
            Assert.Equal("pause", Screen);
            Assert.Equal("LVL 1", Ui.pause_lvl_txt.text);
            Run("press pause_settings", "press settings_back");
            Assert.Equal("pause", Screen);
            // Escape in a level asks before quitting. Escape again or exit_no returns to the
            // level, and only exit_yes sets Host.Quit.
            Run("press play", "esc");
            Assert.Equal("exit_game", Screen);
            Run("esc");
            Assert.Equal("game_level", Screen);
            Run("esc", "press exit_no");
            Assert.Equal("game_level", Screen);
            Assert.False(Host.Quit);
            Run("esc", "press exit_yes");
            Assert.True(Host.Quit);
        }

        [Fact]
        public void ScreenHistoryKeepsTheLastTen()
        {
            StartAtMenu();
            string[] screens = { "settings", "select_hero", "add_coin_screen", "laboratory" };
            // Twelve switches cycle through four screens; the history keeps only the last ten.
            for (int i = 0; i < 12; i++) Run("call GameUi.show_group " + screens[i % 4]);
            Assert.Equal(10, Ui.history.Count);
            Assert.Equal("laboratory", Screen);
            // Each step back shows the screen shown one before: from screen 11 back to 2, leaving
            // a single entry.
            for (int back = 1; back <= 9; back++)
            {
                Run("call GameUi.previous_group");
                Assert.Equal(screens[(11 - back) % 4], Screen);
            }
            Assert.Single(Ui.history);
            // With one entry left, previous_group stays on add_coin_screen.
            Run("call GameUi.previous_group");
            Assert.Equal("add_coin_screen", Screen);
        }

        [Fact]
        public void RatePromptOncePerVersionAndOpensTheStore()
        {
            Level1Outro();
            // Finishing lvl_2 shows the rate prompt and saves a key for this group, level and
            // version.
            Run("press 2", "call GameController.fin_level");
            Assert.Equal("rate_game_1", Screen);
            Assert.Contains("rate_lg0_lvl_2_V0.1", Prefs);
            Run("press rate");
            Assert.Contains("url: market://", Out);
            Assert.Equal("fin_level_screen", Screen);

            // The same version skips the prompt; after setting a new version it asks once more.
            Run("press fin_restart", "call GameController.fin_level");
            Assert.Equal("fin_level_screen", Screen);
            Run("set player.version 0.2", "press fin_restart", "call GameController.fin_level");
            Assert.Equal("rate_game_1", Screen);
            Run("press rate_later");
            Assert.Equal("fin_level_screen", Screen);
            // a level without the flag goes straight to the finish screen
            Run("press fin_menu", "press 1", "call GameController.fin_level");
            Assert.Equal("fin_level_screen", Screen);
        }
    }
}
