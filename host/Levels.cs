// Level scenes "lvl_1".."lvl_7" and "daily": the host's own small layouts, written as text rows, and their wiring.
using System.Collections.Generic;
using UnityEngine;

public static class Levels
{
    public static string[] Names = { "lvl_1", "lvl_2", "lvl_3", "lvl_4", "lvl_5", "lvl_6", "lvl_7" };

    /// <summary>The victims that lvl_1 to lvl_5 hold together (1 + 2 + 1 + 1 + 1): lvl_6 is locked until all are saved.</summary>
    public const int VictimsBeforeBoss = 6;

    // Object layer: one char a cell; the top row is the highest z, the column is x. 'w' is boss1's body (its children).
    static readonly Dictionary<char, string> Objects = new Dictionary<char, string>
    {
        ['#'] = "wall", ['%'] = "wall_crack", ['o'] = "hole", ['b'] = "box", ['B'] = "iron_box", ['x'] = "barrel",
        ['X'] = "bang_tank", ['c'] = "cactus", ['D'] = "door", ['K'] = "door_block", ['Q'] = "door_break",
        ['G'] = "gate", ['y'] = "battery", ['n'] = "dummy", ['H'] = "copter", ['$'] = "coin", ['+'] = "health",
        ['g'] = "grenade", ['j'] = "jetpack", ['s'] = "shotgun", ['S'] = "shotgun_powerUP", ['v'] = "victim",
        ['m'] = "mops", ['r'] = "spider", ['u'] = "sucker", ['k'] = "kraken", ['W'] = "boss1", ['@'] = "hero",
    };

    // Floor layer: what shares a cell with an object.
    static readonly Dictionary<char, string> Floors = new Dictionary<char, string>
    {
        ['E'] = "evacuation_point", ['P'] = "check_point", ['p'] = "battery_place", ['C'] = "charging_place",
        ['f'] = "burning_place", ['_'] = "broken_place", ['t'] = "trigger", ['a'] = "trigger_autodestroy",
        ['h'] = "hider", ['d'] = "dailypoint_place",
    };

    public static void Register()
    {
        Engine.RegisterScene("lvl_1", Lvl1);
        Engine.RegisterScene("lvl_2", Lvl2);
        Engine.RegisterScene("lvl_3", Lvl3);
        Engine.RegisterScene("lvl_4", Lvl4);
        Engine.RegisterScene("lvl_5", Lvl5);
        Engine.RegisterScene("lvl_6", Lvl6);
        Engine.RegisterScene("lvl_7", Lvl7);
        Engine.RegisterScene("daily", Daily);
    }

    /// <summary>A level scene being built: the root with the level component, and what stands on each cell.</summary>
    sealed class Layout
    {
        public readonly GameObject Root;
        public readonly level Level;
        readonly Dictionary<(int, int), List<GameObject>> cells = new Dictionary<(int, int), List<GameObject>>();

        public Layout(int theme, string[] objects, string[] floor)
        {
            Root = new GameObject("level");
            Level = Root.AddComponent<level>();
            GameController game = GameController.GAME;
            if (game && game.color_themes != null && game.color_themes.Length > 0)
                Level.ColorTheme = game.color_themes[theme % game.color_themes.Length];
            if (objects != null) Rows(objects, Objects);
            if (floor != null) Rows(floor, Floors);
            // As the editor leaves them: each wall and hole shows the shape its neighbours give.
            foreach (Wall w in Root.GetComponentsInChildren<Wall>()) w.rebuild_wall_ed();
            foreach (HoleTile h in Root.GetComponentsInChildren<HoleTile>()) h.rebuild_hole_ed();
        }

        void Rows(string[] rows, Dictionary<char, string> key)
        {
            for (int r = 0; r < rows.Length; r++)
                for (int x = 0; x < rows[r].Length; x++)
                {
                    string prefab;
                    if (key.TryGetValue(rows[r][x], out prefab)) Place(prefab, x, rows.Length - 1 - r);
                }
        }

        /// <summary>An instance of the prefab on cell (x,z), named plainly and held by the level root.</summary>
        public GameObject Place(string prefab, int x, int z)
        {
            GameObject g = Object.Instantiate(Prefabs.Get(prefab), new Vector3(x, 0f, z), Quaternion.identity);
            g.name = prefab;
            g.transform.SetParent(Root.transform, true);
            List<GameObject> list;
            if (!cells.TryGetValue((x, z), out list)) cells[(x, z)] = list = new List<GameObject>();
            list.Add(g);
            return g;
        }

        public T At<T>(int x, int z) where T : Component
        {
            List<GameObject> list;
            if (cells.TryGetValue((x, z), out list))
                foreach (GameObject g in list)
                {
                    T c = g.GetComponent<T>();
                    if (c != null) return c;
                }
            throw new System.ArgumentException("no " + typeof(T).Name + " at " + x + "," + z);
        }

        public GameObject Go<T>(int x, int z) where T : Component { return At<T>(x, z).gameObject; }

        /// <summary>The trigger at (x,z) calls its own method (with an argument) when the hero stands there.</summary>
        public trigger On(int x, int z, string method, object argument = null)
        {
            trigger t = At<trigger>(x, z);
            if (argument == null) t.trigger_event.AddPersistentListener(t, method);
            else t.trigger_event.AddPersistentListener(t, method, argument);
            return t;
        }

        /// <summary>The trigger at (x,z) fires the parent's event; is_child set as in the Inspector, whatever the Start order.</summary>
        public void Child(trigger parent, int x, int z)
        {
            trigger t = At<trigger>(x, z);
            t.is_child = true;
            parent.childs.Add(t.transform);
        }

        public void Items(bool shotgun, bool grenade, bool jetpack)
        {
            Level.enable_shotgun = shotgun;
            Level.enable_grenade = grenade;
            Level.enable_jetpack = jetpack;
        }
    }

    // lvl_1: the first steps. The intro cutscene on the first cell (it ends in EV_level_01_start and the move hint),
    // the hint off after one step; find the victim, then either
    // walk to the evacuation point or to the trigger beside the copter (level-one outro). The copter stands on
    // 2x2 cells: itself at the lower left, dummies on the other three.
    static void Lvl1()
    {
        var l = new Layout(0, new[] {
            "#########",   // z6
            "#..$..nn#",   // z5  coin (3,5)
            "#.....Hn#",   // z4  copter (6,4)
            "#.v.#...#",   // z3  victim (2,3)
            "#...#.b.#",   // z2  box (6,2)
            "#@......#",   // z1  hero (1,1)
            "#########",   // z0
        }, new[] {
            ".........",
            ".........",
            ".....t...",   // z4  (5,4) level-one outro
            ".........",
            ".t.......",   // z2  (1,2) child of (2,1)
            ".tt....E.",   // z1  (1,1) intro cutscene, (2,1) tutor off, evacuation (7,1)
            ".........",
        });
        l.Items(false, false, false);
        l.At<Fobj>(7, 1).Targets.Add(l.Go<victim>(2, 3));
        l.On(1, 1, "show_group", "cutscene_01");
        l.Child(l.On(2, 1, "enable_tutor_move", false), 1, 2);
        l.On(5, 4, "add_EV_level_01_end");
    }

    // lvl_2: the items. Shotgun, grenade and jetpack start disabled and are picked up (with tutor hints);
    // power-up, health (blocks at full life), barrel and box to shoot, a door, a hole pocket reached by jetpack
    // (a second jetpack inside to jump back), two victims: the evacuation point waits for the first (7,3); the one
    // beyond the door (6,8) may be left behind.
    static void Lvl2()
    {
        var l = new Layout(1, new[] {
            "##########",   // z9
            "#$.o..v..#",   // z8  coin (1,8), victim (6,8)
            "#j.o.....#",   // z7  jetpack (1,7) in the pocket
            "#ooo.....#",   // z6
            "####D#####",   // z5  door (4,5)
            "#+......b#",   // z4  health (1,4), box (8,4)
            "#.S.x..v.#",   // z3  power-up (2,3), barrel (4,3), victim (7,3)
            "#.g...j.B#",   // z2  grenade (2,2), jetpack (6,2), iron box (8,2) for a grenade at (8,1) to push
            "#@s......#",   // z1  hero (1,1), shotgun (2,1)
            "##########",   // z0
        }, new[] {
            "..........",
            "........E.",   // z8  evacuation (8,8)
            "..........",
            "....t.....",   // z6  (4,6) attack hint off
            "..........",
            "..........",
            "..........",
            "..t...t...",   // z2  (2,2) grenade hint, (6,2) jetpack hint
            "..t.......",   // z1  (2,1) attack hint
            "..........",
        });
        l.Items(false, false, false);
        Fobj evac = l.At<Fobj>(8, 8);
        evac.Targets.Add(l.Go<victim>(7, 3));
        l.On(2, 1, "enable_tutor_attack", true);
        l.On(2, 2, "enable_tutor_grenade");
        l.On(6, 2, "enable_tutor_jetpack");
        l.On(4, 6, "enable_tutor_attack", false);
    }

    // lvl_3: enemies and checkpoints. Two mops and a spider; checkpoint (4,5) is open, checkpoint (4,8) is closed
    // (checkpoint screen) and consumes the first; the victim behind the enemies opens the evacuation point.
    static void Lvl3()
    {
        var l = new Layout(2, new[] {
            "#########",   // z10
            "#r.....v#",   // z9  spider (1,9), victim (7,9), out of the enemies' alarm range
            "#.......#",   // z8
            "#.##.##.#",   // z7
            "#.m.....#",   // z6  mops (2,6)
            "#.......#",   // z5
            "###...###",   // z4
            "#.......#",   // z3
            "#..m..$.#",   // z2  mops (3,2), coin (6,2)
            "#@.....+#",   // z1  hero (1,1), health (7,1)
            "#########",   // z0
        }, new[] {
            ".........",
            ".........",
            "....P....",   // z8  closed checkpoint (4,8)
            ".........",
            ".........",
            "....P....",   // z5  open checkpoint (4,5)
            "...ttt...",   // z4  (3,4) attack hint off, (4,4) (5,4) its children
            ".t.....E.",   // z3  (1,3) attack hint on, evacuation (7,3)
            ".........",
            "..t......",   // z1  (2,1) report screen orientation
            ".........",
        });
        check_point first = l.At<check_point>(4, 5);
        first.opened = true;
        first.open_mesh.SetActive(true);
        l.At<Fobj>(4, 5).Targets.Add(l.Go<Enemy>(3, 2));
        Fobj second = l.At<Fobj>(4, 8);
        second.Targets.Add(l.Go<victim>(7, 9));
        second.Targets.Add(first.gameObject);
        l.At<Fobj>(7, 3).Targets.Add(l.Go<victim>(7, 9));
        l.On(1, 3, "enable_tutor_attack", true);
        trigger off = l.On(3, 4, "enable_tutor_attack", false);
        off.childs.Add(l.At<trigger>(4, 4).transform);
        off.childs.Add(l.At<trigger>(5, 4).transform);
        l.On(2, 1, "report_screen_orintation");
    }

    // lvl_4: puzzles. Push the battery (2,4) onto the battery place (4,4): the gate (5,6) opens (a fire under it
    // cycles) and the fire (3,5) lights. Jetpack over the holes into the pocket (coin, charging place lit by the
    // battery on its left refills the jetpack). Upstairs: shoot the bang tank to blow the cracked walls open to the
    // victim; broken floor, a cycling fire, cacti before a coin. Box (2,2) holds a coin; barrel, iron box.
    // Triggers put the batteries back: (1,5) move_obj_to_CP, (6,3) to_checkpoint_place. The evacuation point waits
    // for the gate and the victim.
    static void Lvl4()
    {
        var l = new Layout(3, new[] {
            "###########",   // z10
            "#v.%....c$#",   // z9  victim (1,9), cracks (3,9) (3,8), cactus (8,9), coin (9,9)
            "#..%X....c#",   // z8  bang tank (4,8), cactus (9,8)
            "#..#......#",   // z7
            "#####G#####",   // z6  gate (5,6)
            "#......o.$#",   // z5  coin (9,5)
            "#.y....o..#",   // z4  battery (2,4)
            "#....B.oy.#",   // z3  iron box (5,3), battery (8,3)
            "#.b....ooo#",   // z2  box (2,2)
            "#@..x.....#",   // z1  hero (1,1), barrel (4,1)
            "###########",   // z0
        }, new[] {
            "...........",
            "......E....",   // z9  evacuation (6,9)
            ".......f...",   // z8  cycling fire (7,8)
            "......__...",   // z7  broken floor (6,7) (7,7)
            ".....f.....",   // z6  fire under the gate
            ".t.f.......",   // z5  (1,5) move_obj_to_CP, fire (3,5) lit by the battery place
            "....p......",   // z4  battery place (4,4)
            "......t..C.",   // z3  (6,3) to_checkpoint_place, charging place (9,3)
            "...........",
            "...........",
            "...........",
        });
        GameObject place = l.Go<Fobj>(4, 4);
        l.At<PuzzleGate>(5, 6).battery_places.Add(place.transform);
        l.At<Fobj>(3, 5).Targets.Add(place);
        l.At<Fobj>(6, 9).Targets.Add(l.Go<victim>(1, 9));
        l.At<Fobj>(6, 9).Targets.Add(l.Go<PuzzleGate>(5, 6));
        l.At<Crate>(2, 2).content = Prefabs.Get("coin");
        LevelObject first = l.At<battery>(2, 4).GetComponent<LevelObject>();
        LevelObject second = l.At<battery>(8, 3).GetComponent<LevelObject>();
        foreach (LevelObject b in new[] { first, second })
        {
            b.use_checkpoint_place = true;
            b.checkpoint_place = b.transform.position;
        }
        l.On(1, 5, "move_obj_to_CP", first);
        l.On(6, 3, "to_checkpoint_place", second);
    }

    // lvl_5: hidden things. Fog (hiders) over two rooms until their door goes; hidden enemies that drop in when
    // the door opens (2,4), the victim is found (8,7), a trigger_autodestroy is stepped on (9,2), or a focus trigger
    // fires (9,5); the door's mops is a cinematic ambush; a sucker and a kraken; two boxes whose contents (rnd_obj,
    // coin) are shuffled at the start. Trigger row: (2,1) shows a sign, (9,3) the
    // pause screen; exits at the top: (5,9) lvl_1, (7,9) level report + next level, (9,9) main menu.
    static void Lvl5()
    {
        var l = new Layout(4, new[] {
            "###########",   // z10
            "#...#.#.#.#",   // z9  exits (5,9) (7,9) (9,9)
            "#.v.#....u#",   // z8  victim (2,8), sucker (9,8)
            "#...Q...r.#",   // z7  door_break (4,7), spider (8,7) waits for the victim
            "#####....k#",   // z6  kraken (9,6)
            "#...#....m#",   // z5  mops (9,5) waits for the focus trigger
            "#.m.D.....#",   // z4  mops (2,4) waits for the door (4,4), cinematic
            "#...K.b.b.#",   // z3  door_block (4,3), boxes (6,3) rnd_obj, (8,3) coin, shuffled
            "#####....m#",   // z2  mops (9,2) waits for the trigger_autodestroy
            "#@........#",   // z1  hero (1,1)
            "###########",   // z0
        }, new[] {
            "...........",
            ".....t.t.t.",   // z9  exits
            ".h.........",   // z8  hider over room B
            "...........",
            "...........",
            "......t....",   // z5  (6,5) focus on the hidden mops (9,5)
            ".h.........",   // z4  hider over room A
            ".........t.",   // z3  (9,3) pause screen
            ".....a.....",   // z2  trigger_autodestroy (5,2) with child (5,1)
            "..t..t...E.",   // z1  (2,1) show the sign, evacuation (9,1)
            "...........",
        });
        GameObject doorA = l.Go<LevelObject>(4, 4);
        GameObject doorB = l.Go<LevelObject>(4, 7);
        GameObject victimB = l.Go<victim>(2, 8);
        l.At<hider>(1, 4).targets.Add(doorA);
        hider fogB = l.At<hider>(1, 8);
        fogB.targets.Add(doorB);
        fogB.attached.Add(l.Place("hider", 3, 9).GetComponent<hider>());
        l.At<Enemy>(2, 4).show_after.Add(doorA);
        l.At<Enemy>(2, 4).cinematic = true;
        l.At<Enemy>(8, 7).show_after.Add(victimB);
        l.At<Enemy>(9, 2).show_after.Add(l.Go<trigger>(5, 2));
        Enemy focused = l.At<Enemy>(9, 5);
        trigger focus = l.On(6, 5, "show_hiden_ene_focus", focused);
        focused.show_after.Add(focus.gameObject);
        focus.trigger_event.AddPersistentListener(focus, "destroy_thisGO");
        l.Child(l.At<trigger>(5, 2), 5, 1);
        l.At<Crate>(6, 3).content = Prefabs.Get("rnd_obj");
        l.At<Crate>(6, 3).childs.Add(l.At<Crate>(8, 3));
        l.At<Crate>(8, 3).content = Prefabs.Get("coin");
        l.At<Fobj>(9, 1).Targets.Add(victimB);

        var sign = new GameObject("sign");
        sign.transform.SetParent(l.Root.transform, false);
        sign.transform.localPosition = new Vector3(2f, 0f, 2f);
        sign.AddComponent<MeshRenderer>().sharedMaterial = new Material("sign");
        sign.SetActive(false);
        l.On(2, 1, "show_game_object", sign);
        l.On(9, 3, "show_group", "pause");
        l.On(5, 9, "load_level", "lvl_1");
        l.On(7, 9, "fin_level_report");
        l.On(7, 9, "load_next_level");
        l.On(9, 9, "goto_main_menu");
    }

    // lvl_6: boss1 on (6..7, 6..7) with its life lowered to 4 (two powered shots); the power-up is beside the hero,
    // health above it, box and barrel on the way. The evacuation point waits for the victim and for the boss to die.
    static void Lvl6()
    {
        var l = new Layout(5, new[] {
            "##########",   // z9
            "#v.......#",   // z8  victim (1,8)
            "#.....ww.#",   // z7
            "#.....Ww.#",   // z6  boss1 (6,6)
            "#........#",   // z5
            "#........#",   // z4
            "#.b....x.#",   // z3  box (2,3), barrel (7,3)
            "#+.......#",   // z2  health (1,2)
            "#@S......#",   // z1  hero (1,1), power-up (2,1)
            "##########",   // z0
        }, new[] {
            "..........",
            "..........",
            "..........",
            "..........",
            "..........",
            "..........",
            "..........",
            "..........",
            "........E.",   // z1  evacuation (8,1)
            "..........",
        });
        boss boss1 = l.At<boss>(6, 6);
        boss1.life = 4;
        // The body parts stand beside the boss under the level root, each moved by its own grid step.
        foreach (LevelObject part in boss1.BODYOBJS)
            if (part.gameObject != boss1.gameObject) part.transform.SetParent(l.Root.transform, true);
        Fobj evac = l.At<Fobj>(8, 1);
        evac.Targets.Add(l.Go<victim>(1, 8));
        evac.Targets.Add(boss1.gameObject);
    }

    // lvl_7: the first level of the second group (SECTOR 2). The victim (1,3) follows after `w`; the exit trigger
    // (5,1) reports the level (past the coin at (3,1)) and goes to the main menu.
    static void Lvl7()
    {
        var l = new Layout(6, new[] {
            "#######",   // z4
            "#v....#",   // z3  victim (1,3)
            "#.....#",   // z2
            "#@.$..#",   // z1  hero (1,1), coin (3,1)
            "#######",   // z0
        }, new[] {
            ".......",
            ".......",
            ".......",
            ".....t.",   // z1  (5,1) report and menu
            ".......",
        });
        l.On(5, 1, "fin_level_report");
        l.On(5, 1, "goto_main_menu");
    }

    // daily: only the level (is_daily) and the hero at (0,0); level.build_daily adds the rest around them.
    static void Daily()
    {
        var l = new Layout(0, null, null);
        l.Level.is_daily = true;
        l.Level.ColorTheme = null;
        l.Place("hero", 0, 0);
    }
}
