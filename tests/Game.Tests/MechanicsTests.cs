// Level mechanics in lvl_1, lvl_4, lvl_5, lvl_6: gates and batteries, fire, broken floor, walls, crates,
// hidden enemies and fog, sucker, triggers, the level-one opening and ending, boss1 and the colour themes.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test begins with Start, directly or through Load. It then drives the game with Run
    /// commands (steps, taps, presses, calls) and checks the grid, the captured Out log or the
    /// screen. Cells are addressed by x and z, with y always 0.
    /// </summary>
    public class MechanicsTests : Play
    {
        /// <summary>
        /// Reads the loaded level's grid directly; x and z outside it are not guarded here.
        /// </summary>
        static GameController.GridCell Cell(int x, int z) { return GameController.GAME.level.grid[x, z]; }

        /// <summary>
        /// FirstOrDefault(o =&gt; o) relies on Unity's bool conversion, so destroyed objects still
        /// listed in the cell are skipped, and a cell with no live object gives null.
        /// </summary>
        static LevelObject Obj(int x, int z) { return Cell(x, z).objs.FirstOrDefault(o => o); }

        /// <summary>
        /// Uses the same filter over the cell's floor objects: the first live Fobj, or null.
        /// </summary>
        static Fobj Floor(int x, int z) { return Cell(x, z).Fobjs.FirstOrDefault(f => f); }

        /// <summary>
        /// Searches the scene rather than the grid, so it also finds components that are not
        /// entered in any cell.
        /// </summary>
        static T At<T>(int x, int z) where T : Component
        {
            // Positions are rounded to whole cells and the first match wins. FindObjectsOfType
            // skips inactive objects, so null means no active T is on that cell, whether destroyed
            // or switched off.
            return Object.FindObjectsOfType<T>().FirstOrDefault(c => Mathf.RoundToInt(c.transform.position.x) == x && Mathf.RoundToInt(c.transform.position.z) == z);
        }

        /// <summary>
        /// Returns null instead of throwing on an empty cell, so a name can be checked on a cell
        /// that may have been cleared.
        /// </summary>
        static string Name(int x, int z) { LevelObject o = Obj(x, z); return o ? o.name : null; }

        /// <summary>The level loaded after a step of lvl_1; Random seeded then, so the enemies' choices repeat.</summary>
        void Load(string level, int seed = 1)
        {
            Start();
            Run("d", "call GameController.load_level " + level);
            // Fails at once if the load did not replace the level, before any step runs on the
            // wrong map.
            Assert.Equal(level, GameController.GAME.level.name);
            // Seeding after the load fixes the sequence the enemies draw from during play. Some
            // tests pass another seed (39, 2) where one particular choice is needed.
            UnityEngine.Random.InitState(seed);
        }

        [Fact]
        public void BatteryInPlaceOpensTheGateAndMovedBackClosesIt()
        {
            Load("lvl_4");
            PuzzleGate gate = Obj(5, 6).GetComponent<PuzzleGate>();
            Fobj evac = Floor(6, 9);
            Assert.False(gate.opened);
            // After these moves the battery sits in its place at (4,4), which opens the gate at
            // (5,6).
            Run("w", "w", "w", "d", "d");
            Assert.Contains("sound: gate_open", Out);
            Assert.True(gate.opened && Obj(4, 4).GetComponent<battery>().B_in_place);
            // An opened gate is no longer returned by get_obj at its own position.
            Assert.Null(GameController.GAME.get_obj(gate.transform.position, null));
            // The floor at (3,5) shows frame 2 of its UV animation while the gate is open.
            Assert.Equal(2f, Floor(3, 5).UvAnimator.frame);
            // the evacuation point has let go of the gate and still waits for the victim
            Assert.False(evac.gameObject.activeSelf);
            Assert.Equal(new[] { "victim" }, evac.Targets.Select(t => t.name));

            // These steps leave the battery at (2,4), off its place, so the gate closes.
            Run("a", "a", "w");
            Assert.Contains("sound: gate_close", Out);
            Assert.Equal("battery", Name(2, 4));
            Assert.Null(Obj(4, 4));
            Assert.False(gate.opened);
            // The floor frame is checked back at 0 only after one more step.
            Run("s");
            Assert.Equal(0f, Floor(3, 5).UvAnimator.frame);
        }

        [Fact]
        public void ChargingPlaceBesideABatteryRefillsTheJetpack()
        {
            Load("lvl_4");
            // The shot at (4,1) destroys the object there.
            Run("tap 4 1");
            Assert.Contains("sound: bang", Out);
            Assert.Null(Obj(4, 1));
            Run("d", "d", "d", "d", "d", "w", "w");
            Assert.Null(At<trigger>(6, 3));
            // Tab selects the next usable item and the tap at (8,4) spends it; the check below
            // shows item 2, the jetpack, empty afterwards.
            Run("w", "tab", "tap 8 4");
            PlayerController hero = GameController.GAME.level.heroS;
            Assert.Equal(0, hero.items[2].count);
            // The hero ends on (9,3), the charging place beside a battery, which refills the
            // jetpack by one and sets that floor to frame 1.
            Run("d", "s");
            Assert.Equal(new Vector3(9, 0, 3), HeroCell);
            Assert.Contains("sound: jetpack_charging", Out);
            Assert.Equal(1, hero.items[2].count);
            Assert.Equal(1f, Floor(9, 3).UvAnimator.frame);
        }

        [Fact]
        public void FireCyclesStaysOutUnderAClosedGateAndBurnsTheHero()
        {
            Load("lvl_4");
            // Records the fire floor at (7,8) after each step to show its three-step cycle.
            var cycle = new System.Collections.Generic.List<float>();
            foreach (string step in new[] { "w", "w", "w" })
            {
                Run(step);
                cycle.Add(Floor(7, 8).UvAnimator.frame);
                // The fire at (5,6), the gate's cell, stays at frame 0 while the gate is closed.
                Assert.Equal(0f, Floor(5, 6).UvAnimator.frame);
            }
            Assert.Equal(new[] { 1f, 2f, 0f }, cycle);
            // Walking into the burning cell kills the hero: the dead screen shows and heroT no
            // longer exists.
            Run("d", "d", "w");
            Assert.Equal("dead_screen", Screen);
            Assert.True(!GameController.GAME.level.heroT);
        }

        [Fact]
        public void BrokenFloorTurnsToHoleAndABurningTankBreaksTheCrackedWalls()
        {
            Load("lvl_4");
            // The route ends on the broken floor at (6,7); stepping off it with 'w' turns it into
            // a hole.
            Run("w", "w", "w", "d", "d", "s", "d", "d", "w", "w", "w", "w", "d");
            Assert.Equal(new Vector3(6, 0, 7), HeroCell);
            Assert.Equal("broken_place", Floor(6, 7).name);
            Run("w");
            Assert.Contains("sound: ground_break", Out);
            HoleTile hole = Obj(6, 7).is_hole;
            Assert.True(hole.holes[4].activeSelf); // no hole beside it
            Assert.Equal("wall", Name(3, 7));
            Wall wall = Obj(3, 7).is_wall;
            Assert.True(wall.walls[10].activeSelf); // walls north and south

            // The shot sets the tank at (4,8) burning with one life left; after the next step it
            // explodes and breaks the cracked walls at (3,8) and (3,9).
            Run("tap 4 8");
            LevelObject tank = Obj(4, 8);
            Assert.True(tank.burning);
            Assert.Equal(1, tank.life);
            Run("w");
            Assert.Contains("sound: bang", Out);
            Assert.Contains("sound: wall_break", Out);
            Assert.Null(Obj(4, 8));
            Assert.Null(Obj(3, 8));
            Assert.Null(Obj(3, 9));
            Assert.True(wall.walls[9].activeSelf); // only south is left
            Assert.False(wall.walls[10].activeSelf);
        }

        [Fact]
        public void BrokenBoxDropsItsCoinAndABoxPushedAgainstAHoleSwapsWithTheHero()
        {
            Load("lvl_4");
            // Breaking the box at (2,2) leaves its coin in that cell; the next step picks it up.
            Run("w", "tap 2 2");
            Assert.Contains("effect: box_pieces", Out);
            Assert.Equal("coin", Name(2, 2));
            Run("d");
            Assert.Equal(1, Coins);

            // An iron box at (6,3) has a hole behind it at (7,3); pushing right makes the hero and
            // the box swap places instead.
            Run("w", "d", "d", "d");
            Assert.Equal("iron_box", Name(6, 3));
            Run("d");
            Assert.Equal(new Vector3(6, 0, 3), HeroCell);
            Assert.Equal("iron_box", Name(5, 3));
            Assert.Equal("hole", Name(7, 3));
        }

        [Fact]
        public void DoorLiftsTheFogAndDropsTheAmbushInACinematic()
        {
            Load("lvl_5");
            Enemy ambush = Obj(2, 4).GetComponent<Enemy>(), focused = Obj(9, 5).GetComponent<Enemy>();
            Enemy third = Obj(9, 2).GetComponent<Enemy>();
            // Both hidden enemies start out invisible to get_obj and listed in HIDERS.
            Assert.True(ambush.OBJ.hide_from_get_obj && third.OBJ.hide_from_get_obj);
            Assert.Equal(2, GameController.GAME.level.HIDERS.Count);
            Run("d", "d", "d", "d");
            Assert.Empty(third.show_after); // the trigger_autodestroy child was stepped on
            Assert.False(third.OBJ.hide_from_get_obj);
            Assert.Null(At<trigger>(5, 2));
            // Opening the door lifts one fog area, leaving one hider, and plays the ambush as a
            // cinematic. The checks run after it has ended: the planes stay at 0.75 and control is
            // back on game_level.
            Run("w", "w", "w", "a");
            Assert.Single(GameController.GAME.level.HIDERS);
            Assert.Empty(ambush.show_after);
            Assert.True(ambush.OBJ.hit_meshs[0].enabled);
            Assert.Equal(0.75f, GameController.Interface.cinematic_planes_float);
            Assert.Contains("sound: victim_find_target", Out); // EV_end_cinematic
            Assert.False(GameController.GAME.level.cinematic_mod || ambush.cinematic);
            Assert.Equal("game_level", Screen);
            Assert.Equal(1, GameController.GAME.level.heroO.life);

            // These steps reveal the enemy at (9,5), with ten floor dust effects.
            Run("d", "w", "d");
            Assert.Contains("effect: dust_floor (x10)", Out);
            Assert.Empty(focused.show_after);
            Assert.False(focused.OBJ.hide_from_get_obj);
        }

        [Fact]
        public void SuckerEatsTheHeroAndBecomesAKraken()
        {
            // Seed 39 fixes the sucker's moves so that it reaches the hero on this route.
            Load("lvl_5", 39);
            Run("d", "d", "d", "d", "w", "w", "w", "w", "w", "w", "w");
            Assert.Equal("dead_screen", Screen);
            Assert.True(!GameController.GAME.level.heroT);
            // Eating the hero replaces the sucker in ENES with a spawned kraken at (5,8).
            Assert.DoesNotContain(GameController.GAME.level.ENES, e => e.name == "sucker");
            Enemy kraken = GameController.GAME.level.ENES.Single(e => e.name == "kraken(Clone)");
            Assert.Equal(new Vector3(5, 0, 8), kraken.transform.position);
        }

        [Fact]
        public void TriggersFireOnceBoxesDropAndAnExitLoadsItsLevel()
        {
            Load("lvl_5", 2);
            // the two boxes have swapped or kept their contents (EV_box_shuffle_content), none lost
            Crate a = Obj(6, 3).GetComponent<Crate>(), b = Obj(8, 3).GetComponent<Crate>();
            // Sorting makes the check independent of which box ended up with which content.
            Assert.Equal(new[] { "coin", "rnd_obj" }, new[] { a.content.name, b.content.name }.OrderBy(n => n));
            // A valid drop is any name the random object can become, plus coin.
            var drops = Prefabs.Get("rnd_obj").GetComponent<rnd_obj>().RND.Select(g => g.name).Append("coin");
            GameObject sign = GameController.GAME.level.lvl.transform.Cast<Transform>().First(t => t.name == "sign").gameObject;
            // Stepping on the first trigger shows the sign and removes exactly that trigger from
            // TRIGGERS.
            int triggers = GameController.GAME.level.TRIGGERS.Count;
            Run("d");
            Assert.True(sign.activeSelf);
            Assert.Equal(triggers - 1, GameController.GAME.level.TRIGGERS.Count);
            Run("d", "d", "d", "w", "w", "tap 6 3");
            Assert.Contains(Name(6, 3), drops);
            Run("w", "w", "w", "w", "tap 4 7");
            // the door_break is gone: its fog and the fog attached to it fade, the other stays
            Assert.Single(Object.FindObjectsOfType<hider>());
            // One step reaches (5,8); the next, onto the exit, loads lvl_1 with the hero back at
            // (1,1).
            Run("w");
            Assert.Equal(new Vector3(5, 0, 8), HeroCell);
            Run("w");
            Assert.Equal("lvl_1", GameController.GAME.level.name);
            Assert.Equal(new Vector3(1, 0, 1), HeroCell);
        }

        [Fact]
        public void LeavingALevelDropsItsTriggersWhicheverOfParentAndChildGoesFirst()
        {
            Start();   // lvl_1: the move-hint trigger (2,1) and its child (1,2), neither fired yet
            // Loads lvl_2 while both unfired lvl_1 triggers are alive, then steps. This must
            // neither log an error nor leave destroyed triggers in the new list.
            Run("call GameController.load_level lvl_2", "d");
            Assert.DoesNotContain("error:", Out);
            // t == null uses Unity's overloaded equality, so a destroyed trigger still in the list
            // also fails.
            Assert.DoesNotContain(GameController.GAME.level.TRIGGERS, t => t == null);
        }

        [Fact]
        public void FoundVictimDropsTheSpiderAndUnlocksTheEvacuation()
        {
            Load("lvl_5");
            Enemy spider = Obj(8, 7).GetComponent<Enemy>();
            Fobj evac = Floor(9, 1);
            // The route breaks the box and the door and ends next to the victim; the spider is
            // still hidden.
            Run("d", "d", "d", "d", "w", "w", "tap 6 3", "w", "w", "w", "w", "tap 4 7", "a");
            Assert.Single(spider.show_after);
            Assert.False(evac.gameObject.activeSelf);
            // One more step finds the victim: the spider drops, show_after empties, and a smoke
            // bomb marks the evacuation floor (9,1), now active.
            Run("a");
            Assert.True(Obj(2, 8).GetComponent<victim>().find_hero);
            Assert.Contains("sound: bloob_fall", Out);
            Assert.Empty(spider.show_after);
            Assert.Contains("sound: smoke_bomb_start", Out);
            Assert.True(evac.gameObject.activeSelf);
        }

        [Fact]
        public void LevelOneHintGoesAfterAStepAndTheCopterEnds()
        {
            Start();
            // On the first start lvl_1 shows the move hint; these steps remove it.
            Assert.True(GameController.Interface.tutor_move.activeSelf);
            Run("w", "w", "w", "d", "d", "d");
            Assert.False(GameController.Interface.tutor_move.activeSelf);
            // The step onto the copter ends lvl_1: fin_lvl_1 is reported, the main menu shows and
            // a saved count of 1 is written under PL_saved_npc_count_0.
            Run("d");
            Assert.Contains("sound: copter_turn_up", Out);
            Assert.Contains("analytics: fin_lvl_1", Out);
            Assert.Equal("main_menu", Screen);
            Assert.Contains("PL_saved_npc_count_0\t1", Prefs);
        }

        [Fact]
        public void BossSpawnsAChildAndItsDeathClearsTheOtherEnemies()
        {
            Load("lvl_6", 39);
            boss boss1 = Object.FindObjectOfType<boss>();
            Fobj evac = Floor(8, 1);
            // Eight turns of moving back and forth give the boss time to add one child, making two
            // enemies.
            Run("d", "a", "d", "a", "d", "a", "d", "a");
            Assert.Contains("effect: boss1_add_child", Out);
            Assert.Single(boss1.childs);
            Assert.Equal(2, GameController.GAME.level.ENES.Count);
            Run("d", "d", "tap 3 2");
            Assert.Equal(2, boss1.life); // a powered shot on a body part takes 2
            // The second shot kills the boss; ENES empties, child included, the level goes on and
            // the evacuation waits only for the victim.
            Run("tap 3 2");
            Assert.Contains("sound: boss1_end_dead", Out);
            Assert.Empty(GameController.GAME.level.ENES);
            Assert.Equal("game_level", Screen);
            Assert.Equal(new[] { "victim" }, evac.Targets.Select(t => t.name));
        }

        [Fact]
        public void LevelAndMenuThemesColourTheMaterials()
        {
            Start();
            // Theme 0 colours lvl_1 and Menu_theme the menu; both write into the same shared
            // materials.
            color_theme day = GameController.GAME.color_themes[0], menu = GameController.GAME.level.Menu_theme;
            // The same Material is read after each switch, so the checks see each theme
            // recolouring it in place.
            Material back = day.Materials.back;
            Assert.Equal(day.back.back, back.GetColor("_Color"));
            Assert.Equal(day.walls.Wall1Color, day.Materials.Wall1Material.GetColor("_TintColor"));
            Assert.Equal("ambient_day", GameController.GAME.audio.ambient.clip.name);
            Run("call GameController.goto_main_menu");
            Assert.Equal(menu.back.back, back.GetColor("_Color"));
            Assert.Equal("ambient_menu", GameController.GAME.audio.ambient.clip.name);
            // lvl_2 uses theme 1, which also switches on the shared rain object.
            Run("call GameController.load_level lvl_2");
            Assert.Equal(GameController.GAME.color_themes[1].back.back, back.GetColor("_Color"));
            Assert.True(GameController.GAME.share_objs.rain.activeSelf);
        }
    }
}
