// Playing a level: move, push, pick up, victims, evacuation, finish, saved progress, in lvl_1 and lvl_2.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Drives lvl_1 and lvl_2 through the host's text commands and checks the results in
    /// GameController's static state. Each test starts from a new data folder, and Start taps
    /// through lvl_1's intro; lvl_2 tests then load that level with a call command. Moves are
    /// one-letter commands sent one at a time by Keys, and positions are compared as whole cells
    /// with y at 0. The CheckVto tests call the move rule directly without running a turn, setting
    /// positions, life, item counts and joystick state by hand beforehand. The assembly turns test
    /// parallelization off because every test reads the same statics.
    /// </summary>
    public class PlayTests : Play
    {
        static GameController Game { get { return GameController.GAME; } }
        static player Player { get { return GameController.Player; } }
        /// <summary>
        /// Read from the current level on each use, so it follows the new hero after a load_level
        /// or restart.
        /// </summary>
        static PlayerController Hero { get { return Game.level.heroS; } }

        void Keys(string keys)
        {
            // Each character is its own Run command, so a key string is a path of single steps,
            // and Out ends as the output of the last step only.
            foreach (char k in keys) Run(k.ToString());
        }

        /// <summary>
        /// A cell is x and z on the ground with y at 0; a hero lifted onto the rope has y above 1,
        /// so it no longer equals any Cell.
        /// </summary>
        static Vector3 Cell(int x, int z) { return new Vector3(x, 0, z); }

        /// <summary>
        /// The tests treat a null result as an empty cell, for example once a pickup has been taken
        /// or a door opened.
        /// </summary>
        static LevelObject At(int x, int z) { return Game.get_obj(Cell(x, z), null); }

        /// <summary>
        /// First throws if no fobj has this name, so every level these tests use must carry an
        /// evacuation point.
        /// </summary>
        static Fobj Evacuation { get { return Game.level.FOBJS.First(f => f.name == "evacuation_point"); } }

        /// <summary>
        /// item_I turns the item name into an index into the hero's items list.
        /// </summary>
        static PlayerController.HeroItem Item(string name) { return Hero.items[Hero.item_I(name)]; }

        // lvl_1 on a fresh data folder: the victim (found from (2,2)), optionally the coin (3,5), then the evacuation (7,1).
        void ToEvacuation(bool coin)
        {
            Start();
            // The hero starts at (1,1). With the coin the path goes up four cells to (1,5), right
            // two to the coin at (3,5), down four to (3,1) and right four to (7,1). Without it, d
            // and w reach (2,2), then d and s reach (3,1), and four d steps reach (7,1).
            Keys(coin ? "wwwwddssssdddd" : "dwdsdddd");
        }

        [Fact]
        public void KeysArrowsSwipeAndDpadStepOneCellAndWallsStop()
        {
            // The hero starts at (1,1), so one d lands on (2,1).
            Start();
            Run("d");
            Assert.Equal(Cell(2, 1), HeroCell);
            Run("up");
            Assert.Equal(Cell(2, 2), HeroCell);
            Assert.True(Game.level.VICTIMS[0].find_hero); // the turn's events ran (victim.end_phase)
            // Two moves left from (2,2): the swipe reaches (1,2) and the arrow is stopped, so the
            // hero is only one cell left.
            Run("swipe left", "left");
            Assert.Equal(Cell(1, 2), HeroCell); // wall at (0,2)
            Assert.True(Game.out_of_world(Cell(-1, 2)));
            // With the D-pad switched on and the game paused and resumed, dpad_down takes the hero
            // from (1,2) to (1,1).
            Run("call player.enable_Dpad true", "press pause", "press play", "press dpad_down");
            Assert.Equal(Cell(1, 1), HeroCell);
            Run("press dpad_right");
            Assert.Equal(Cell(2, 1), HeroCell);
            // In D-pad mode the swiper is off and a swipe is the finger held on the pad's circle.
            Assert.False(GameController.Interface.game_level.swiper.activeSelf);
            // The pad is kept so its light can be read after each swipe.
            DPadInput pad = GameController.Joystick.Dpad;
            Run("swipe up");
            Assert.Equal(Cell(2, 2), HeroCell);
            // After a swipe up the stick is back at its centre and the light points at 0 degrees.
            Assert.Equal(Vector3.zero, GameController.Joystick.stick.localPosition);
            Assert.Equal(0f, pad.dpad_light.localEulerAngles.z);
            Run("swipe right");
            Assert.Equal(Cell(3, 2), HeroCell);
            // A swipe right turns the light to 270 degrees, compared to three decimal places
            // because the angle is a float.
            Assert.Equal(270f, pad.dpad_light.localEulerAngles.z, 3);
            Assert.False(pad.circle);
            // On the main menu no input control is shown, so the host reports that the swipe had
            // nothing to act on.
            Run("call GameController.goto_main_menu", "swipe up");
            Assert.Contains("no swiper or D-pad on screen", Out);
        }

        [Fact]
        public void BoxIsPushedThenSwapsWithTheHeroAtTheWall()
        {
            Start();
            // Right four cells to (5,1), up to (5,2), then right onto (6,2), which pushes the box
            // from (6,2) to (7,2).
            Keys("ddddwd");
            Assert.Equal(Cell(6, 2), HeroCell);
            Assert.Equal("box", At(7, 2).name);
            Run("d"); // wall behind the box: hero and box swap
            Assert.Equal(Cell(7, 2), HeroCell);
            Assert.Equal("box", At(6, 2).name);
            Assert.Contains("sound: move_obj", Out);
        }

        [Fact]
        public void PickUpShotgunGrenadePowerUpHealthAndDoor()
        {
            Start();
            // lvl_2 is loaded over lvl_1 with the hero at (1,1); the first steps go along row 1
            // and up column 2, and each one lands on a pickup.
            Run("call GameController.load_level lvl_2");
            Run("d");
            Assert.True(Item("shotgun").enable);
            Assert.Equal(2, Item("shotgun").count);
            Run("w");
            Assert.True(Item("grenade").enable);
            Assert.Equal(1, Item("grenade").count);
            Run("w");
            Assert.Equal("shotgun_powerUP", Hero.items[0].modifer);
            Assert.Equal(2, Hero.items[0].modifer_count);
            Run("w");
            Run("a"); // health at full life blocks
            Assert.Equal(Cell(2, 4), HeroCell);
            // Life is lowered by hand so the health at (1,4) can be taken, which raises it from 1
            // to 2.
            Game.level.heroO.life = 1;
            Run("a");
            Assert.Equal(Cell(1, 4), HeroCell);
            Assert.Equal(2, Game.level.heroO.life);
            // From (1,4), three steps right reach (4,4) and one step up moves the hero into the
            // door cell.
            Keys("dddw"); // the door (4,5) opens as the hero walks into it
            Assert.Equal(Cell(4, 5), HeroCell);
            Assert.Contains("item_grenade", Out);
        }

        [Fact]
        public void FoundVictimFollowsAndSwapsWithTheHero()
        {
            Start();
            // These two steps reach (2,2), next to the victim at (2,3), which is then recorded by
            // its cell and joins the hero's followers.
            Run("d", "w");
            LevelObject v = Game.level.VICTIMS[0].GetComponent<LevelObject>();
            Assert.Contains(Cell(2, 3), Player.open_victims);
            Assert.Equal(v, Hero.victims[0]);
            Run("d");
            Assert.Equal(Cell(2, 2), v.transform.position); // stepped into the hero's old cell
            // Stepping back onto the victim's cell swaps the two, so the victim ends at (3,2).
            Run("a");
            Assert.Equal(Cell(2, 2), HeroCell);
            Assert.Equal(Cell(3, 2), v.transform.position);
        }

        [Fact]
        public void EvacuationShowsLiftsAndCancelLowersTheHero()
        {
            Start();
            // The evacuation point stays hidden until a victim has been found.
            Assert.False(Evacuation.gameObject.activeSelf);
            Run("d", "w");
            Assert.True(Evacuation.gameObject.activeSelf);
            Assert.Contains("sound: smoke_bomb_start", Out);
            // From (2,2): right to (3,2), down to (3,1), then four steps right to the evacuation
            // cell (7,1).
            Keys("dsdddd");
            Assert.Equal("confirm_evacuation", Screen);
            Assert.Contains("queue: EV_start_evacuation", Out);
            Assert.True(Game.level.heroT.position.y > 1); // on the rope
            Assert.True(Game.share_objs.copter_big.gameObject.activeSelf);
            // The saved victim is counted as soon as the lift starts, before the player confirms.
            Assert.Equal(1, Player.saved_lvl_victims);
            // An argument of -1 cancels: the hero is lowered back to ground level on the same cell
            // and can move again.
            Run("call GameUi._confirm -1");
            Assert.Equal("game_level", Screen);
            Assert.Equal(Cell(7, 1), Game.level.heroT.position);
            Run("a");
            Assert.Equal(Cell(6, 1), HeroCell);
        }

        [Fact]
        public void FinishScreenReportsTheLevelAndNextLevelLoads()
        {
            ToEvacuation(true);
            // An argument of 1 accepts the evacuation, which ends the level.
            Run("call GameUi._confirm 1");
            GameUi ui = GameController.Interface;
            Assert.Equal("fin_level_screen", Screen);
            Assert.False(Game.level.heroT.gameObject.activeSelf); // lifted out with the victim
            Assert.Empty(Game.level.VICTIMS);
            Assert.Equal("LVL 1 COMPLETE!", ui.fin_screen_lvl_name.text);
            Assert.Equal("1/1", ui.result_victims.text);
            Assert.Equal("1/1", ui.result_coins.text);
            var group = Game.levels_group[0];
            // Group 0, index 0 is lvl_1: one victim of one and one coin of one.
            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { group.victim_opened[0], group.victim_max[0], group.coin_opened[0], group.coin_max[0] });
            Assert.Equal(2, Player.cur_level);
            Assert.Contains("analytics: fin_lvl_1 total_lvl_coins=1 saved_lvl_coins=1 total_lvl_victims=1 saved_lvl_victims=1", Out);
            Run("press next_level");
            Assert.Equal("game_level", Screen);
            Assert.Contains("level: lvl_2", Out);
        }

        [Fact]
        public void ProgressSurvivesAQuitAndTheMenuShowsIt()
        {
            ToEvacuation(true);
            Run("call GameUi._confirm 1", "press fin_menu");
            Assert.Equal("main_menu", Screen);
            // Quitting writes the prefs file, which stores each entry as a key, a tab and a value.
            Run("quit");
            string prefs = Prefs;
            // The coin's cell is saved as x_y_z. The total entry is checked against a value worked
            // out from EncodeId(1), not against a plain count.
            foreach (string key in new[] { "cur_level\t2", "coins\t1", "PL_opened_coins_level_0\tlvl_1", "PL_opened_coins_pos_0\t3_0_5",
                "PL_saved_npc_level_0\tlvl_1", "PL_saved_npc_count_0\t1", "victim_opened_LG=0_L=0\t1", "coin_max_LG=0_L=0\t1",
                "total\t" + (GameController.EncodeId(1) * 5 + 133) })
                Assert.Contains(key, prefs);

            // Once a folder has been used, Start does not see the intro and leaves the game on the
            // main menu.
            Start();
            Assert.Equal("main_menu", Screen);
            Assert.Equal(1, Coins);
            Assert.Equal(2, Player.cur_level);
            Assert.Equal(1, Game.levels_group[0].victim_opened[0]);
            Assert.Equal("1", GameController.Interface.opened_victims.text);
            Assert.Equal("1", GameController.Interface.coins_count.text);
            Assert.Contains(" 1 2", Out); // level buttons 1 and 2 open
            Run("press 1");
            Assert.Equal("lvl_1", Game.level.name);
            Assert.Null(At(3, 5)); // the collected coin stays gone
            // On a replay, the coin taken before counts toward the level's saved coins as soon as
            // the level loads.
            Assert.Equal(1, Player.saved_lvl_coins);
            Assert.Equal(0, Player.saved_lvl_victims);
            Player.add_opened_victims(); // a replay with no victim saved
            // The level report is called directly, without an evacuation, to act as the end of a
            // replay in which no victim was saved.
            GameController.Interface.report_level_stat();
            Assert.Equal(1, Player.saved_npc.Single().count); // keeps the best rescue
            Assert.Equal(0, Game.levels_group[0].victim_opened[0]); // the group figures show the last run
            Assert.Equal(2, Player.cur_level); // raised only for the level cur_level points at
            // This direct report sends no finish analytics event.
            Assert.DoesNotContain("fin_lvl_1", Run("show"));
        }

        [Fact]
        public void CheckVto_PushSwapHoldAndBlock()
        {
            Start();
            // The hero stops at (5,2), with the box to its right at (6,2).
            Keys("ddddw");
            LevelObject hero = Game.level.heroO, box = At(6, 2);
            // check_Vto returns true when the move is blocked and false when it may go ahead, and
            // it may move other objects as it checks.
            Assert.True(Game.check_Vto(hero, Cell(4, 2))); // wall
            Assert.False(Game.check_Vto(hero, Cell(6, 2))); // free behind: pushed one cell on
            Assert.Equal(Cell(7, 2), box.ToPosition);
            Assert.True(Game.check_Vto(hero, Cell(7, 2))); // still moving: blocks
            // Both moves are finished by hand, so the next check does not see an object still in
            // motion.
            box.FromPosition = box.ToPosition;
            hero.FromPosition = hero.ToPosition = Cell(6, 2);
            // With move-hold on and no fresh press, the stick counts as held, and a held stick may
            // not swap the hero with the box.
            Player.use_move_hold = true;
            GameController.Joystick.press = false;
            Assert.True(Game.check_Vto(hero, Cell(7, 2))); // held stick: no swap
            Assert.Equal(Cell(7, 2), box.ToPosition);
            GameController.Joystick.press = true;
            Assert.False(Game.check_Vto(hero, Cell(7, 2))); // fresh press: swap
            Assert.Equal(Cell(6, 2), box.ToPosition);
            // The swap also moves the box into grid cell (6,2) in the level's cell list, not just
            // in its position.
            Assert.Contains(box, Game.level.grid[6, 2].objs);
        }

        [Fact]
        public void CheckVto_PickupsAndTheirCaps()
        {
            Start();
            Run("call GameController.load_level lvl_2");
            LevelObject hero = Game.level.heroO;
            // Health cannot be taken while life is full, so the move is blocked.
            Assert.True(Game.check_Vto(hero, Cell(1, 4))); // health at full life
            hero.life = 1;
            Assert.False(Game.check_Vto(hero, Cell(1, 4)));
            Assert.Equal(2, hero.life);
            Assert.Null(At(1, 4));
            // A grenade count of 2 blocks the pickup; at 0 the pickup is taken and the count
            // becomes 1.
            Item("grenade").count = 2;
            Assert.True(Game.check_Vto(hero, Cell(2, 2))); // grenade at its cap
            Item("grenade").count = 0;
            Assert.False(Game.check_Vto(hero, Cell(2, 2)));
            Assert.Equal(1, Item("grenade").count);
            Assert.False(Game.check_Vto(hero, Cell(6, 2))); // jetpack: enabled, count clamped to 1/1
            Assert.True(Item("jetpack").enable);
            Assert.Equal(1, Item("jetpack").count);
            // A shotgun power-up is already held with a count of 1, so picking up another one
            // raises the count to 3.
            Hero.items[0].modifer = "shotgun_powerUP";
            Hero.items[0].modifer_count = 1;
            Assert.False(Game.check_Vto(hero, Cell(2, 3))); // a repeat power-up adds two
            Assert.Equal(3, Hero.items[0].modifer_count);
            Assert.False(Game.check_Vto(hero, Cell(4, 5))); // door
            Assert.True(Hero.hit_door);
            Assert.Null(At(4, 5));
            // The coin is written to the prefs file at once, so the file shows it without a quit.
            Assert.False(Game.check_Vto(hero, Cell(1, 8))); // coin: counted, listed by cell and level, saved
            Assert.Equal(1, Coins);
            Assert.Equal(1, Player.saved_lvl_coins);
            var got = Player.opened_coins.Single();
            Assert.Equal(("lvl_2", Cell(1, 8)), (got.level, got.pos));
            Assert.Contains("PL_opened_coins_pos_0\t1_0_8", Prefs);
        }

        [Fact]
        public void VictimChainAndEvacuationTargetsInLevelTwo()
        {
            Start();
            Run("call GameController.load_level lvl_2");
            Assert.False(Evacuation.gameObject.activeSelf);
            // From (1,1): right to (2,1), up to (2,2), then four steps right to (6,2).
            Keys("dwdddd"); // the victim (7,3) finds the hero at (6,2): the evacuation point's one target
            Assert.Single(Hero.victims);
            Assert.True(Evacuation.gameObject.activeSelf);
            // Up two to (6,4), left two to (4,4), up through the door at (4,5) to (4,7), then
            // right to (5,7).
            Keys("wwaawwwd"); // through the door; the victim (6,8) finds the hero at (5,7)
            Assert.Equal(2, Hero.victims.Count);
            LevelObject first = Hero.victims[0], second = Hero.victims[1];
            Assert.True(Game.check_Vto(second, first.transform.position)); // may not step onto the victim ahead
            // These steps carry both followers to the evacuation point, and both are counted as
            // saved.
            Keys("dddw");
            Assert.Equal("confirm_evacuation", Screen);
            Assert.Equal(2, Player.saved_lvl_victims);
            Run("call GameUi._confirm 1", "press rate_later"); // level 2 asks for a rating first
            Assert.Equal("fin_level_screen", Screen);
            Assert.Equal("2/2", GameController.Interface.result_victims.text);
            Assert.Equal(1, Player.cur_level); // lvl_2 is not the level cur_level points at
            Assert.Equal(2, Game.levels_group[0].victim_opened[1]);
            // A restart reloads lvl_2 itself, with the hero back at its start cell (1,1).
            Run("press fin_restart");
            Assert.Equal("game_level", Screen);
            Assert.Equal(Cell(1, 1), HeroCell);
            Assert.Equal("lvl_2", Game.level.name);
        }

    }
}
