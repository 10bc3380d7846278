/*
 * Builds a daily challenge level from a seed taken from the player's current date, then runs that
 * level's rising jelly wave and its win check. build_daily picks a color theme and a shuffled list
 * of segment builders. Each builder places named prefabs through add_obj on a grid nine columns
 * wide (x -4..4), starting at the shared z_build cursor and moving it forward, so segments stack
 * along z in list order. build_final comes last and registers the battery places that Update
 * checks. During play, Update starts the wave on an "EV_move" event and advances it while the
 * event queue is empty. It queues "EV_win_daily" when every battery place holds a battery, and
 * zeroes the hero's life once the wave passes them. get_obj finds level objects near a cell,
 * check_hiders fits hider meshes to the walls around them, and the shuffle helpers draw from
 * Unity's global Random, so the number and order of Random calls decide the whole seeded layout.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Level component that holds the daily-level flags and the build cursor. Update does nothing
/// unless both is_daily and active_wave are set.
/// </summary>
public class level : MonoBehaviour {
    [Header("color_theme")]
    public color_theme ColorTheme;

    [Header("Daily sets")]
    public bool is_daily;
    /// <summary>
    /// Set by Update once the first queued event is "EV_move". Until then the wave does not advance
    /// and the win check does not run.
    /// </summary>
    internal bool start_wave;
    public bool enable_shotgun = true;
    public bool enable_grenade = true;
    public bool enable_jetpack = true;
    /// <summary>
    /// When false, build_half_house and build_simple_house place no hider objects.
    /// </summary>
    public bool use_hiders = true;
    /// <summary>
    /// Second gate for Update together with is_daily. Clearing it freezes the wave where it is.
    /// </summary>
    public bool active_wave = true;
    /// <summary>
    /// Latch that makes the battery check run once per stretch of empty event queue. Update clears
    /// it whenever an event is pending, so the check runs again after the next move settles.
    /// </summary>
    public bool check_battery_places = false;
    /// <summary>
    /// Once set, the win check and wave advance stop, and the wave may lag up to 15 units behind
    /// the camera instead of 5.
    /// </summary>
    public bool fin_lvl = false;
    internal bool daily_continue = false;
    /// <summary>
    /// Animation on the first child of the "daily_pump" object placed by build_final.
    /// </summary>
    internal Animation daily_pump;

    /// <summary>
    /// Transforms that must all hold a battery for the daily win. build_final appends two places
    /// per call and nothing here clears the list. With an empty list, the loop in Update finds no
    /// missing battery and the win event is queued.
    /// </summary>
    public List<Transform> battery_places = new List<Transform> ();
    /// <summary>
    /// Z coordinate of the next row to build. Every segment builder starts placing at or near this
    /// value and advances it past what it built, so builders must run one after another.
    /// </summary>
    int z_build = 2;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Non-daily levels and levels with the wave switched off skip all of the logic below.
        if (is_daily && active_wave)
        {
            // Before the wave starts, only the else branch runs, watching for the first move
            // event.
            if (start_wave)
            {
                if (!fin_lvl)
                {
                    // The win check and wave movement happen only while no game events are queued.
                    // The wave therefore pauses during pending actions and creeps forward during
                    // idle time.
                    if (GameController.Events.EventQueue.Count == 0)
                    {
                        // Runs once per empty-queue period, guarded by the latch, so the battery
                        // scan does not repeat every frame.
                        if (!check_battery_places)
                        {
                            check_battery_places = true;
                            bool win = true;
                            foreach (Transform tr in battery_places)
                            {
                                // Uses the game controller's own object lookup at each battery
                                // place. A place with no object, or one whose object is not named
                                // "battery", fails the check and stops the scan.
                                LevelObject o = GameController.GAME.get_obj(tr.position, null);
                                if (o == null || (o != null && o.name != "battery"))
                                {
                                    win = false;
                                    break;
                                }
                            }
                            // The win event goes into the queue, which makes it non-empty, so the
                            // check below keeps the wave still on that frame.
                            if (win)
                                GameController.Events.add_EV("EV_win_daily", false);
                        }
                        // Re-checked because a win event may just have been queued above.
                        if (GameController.Events.EventQueue.Count == 0)
                        {
                            // The wave advances only while the interface shows the level or the
                            // death screen.
                            if (GameController.Interface.cur_group == "game_level" || GameController.Interface.cur_group == "dead_screen")
                            {
                                // The wave's target z grows 0.5 units per second. For example, 4
                                // seconds of idle queue move it 2 units forward.
                                GameController.GAME.share_objs.jelly_wave_z += Time.deltaTime * 0.5f;
                                // A missing hero transform makes the condition false. Otherwise
                                // the hero dies once the wave target z passes the hero's z and the
                                // hero still has life. The single & evaluates both comparisons.
                                if (GameController.GAME.level.heroT ? (GameController.GAME.share_objs.jelly_wave_z > GameController.GAME.level.heroT.position.z & GameController.GAME.level.heroO.life > 0) : false)
                                {                                 
                                    // Life is set to zero directly, and the lifes-check event is
                                    // queued so the game reacts to the death through its event
                                    // system.
                                    GameController.GAME.level.heroO.life = 0;
                                    GameController.Events.add_EV_check_npc_lifes(false);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A pending event re-arms the battery check for the next time the queue
                        // empties.
                        check_battery_places = false;
                    }
                }
                // Applied every frame, even while events are pending, so the wave is dragged along
                // with the camera. For example, with the camera root at z 20, a wave target of 12
                // becomes 15 and one of 35 becomes 30.
                if (!fin_lvl)
                {
                    GameController.GAME.share_objs.jelly_wave_z = Mathf.Clamp(GameController.GAME.share_objs.jelly_wave_z, GameController.CamRoot.position.z - 5, GameController.CamRoot.position.z + 10);
                }
                else
                {
                    // After the level is finished, the lower bound drops to 15 behind the camera,
                    // letting the wave fall further back.
                    GameController.GAME.share_objs.jelly_wave_z = Mathf.Clamp(GameController.GAME.share_objs.jelly_wave_z, GameController.CamRoot.position.z - 15, GameController.CamRoot.position.z + 10);
                }
                // Eases the visible wave toward x 4, z jelly_wave_z with a factor of deltaTime*5,
                // about 0.083 per frame at 60 fps, so it closes roughly 8% of the gap each frame.
                GameController.GAME.share_objs.jelly_wave.transform.position = Vector3.Lerp(GameController.GAME.share_objs.jelly_wave.transform.position, new Vector3(4, 0, GameController.GAME.share_objs.jelly_wave_z), Time.deltaTime * 5);
            }
            else
            {
                // Checks Count first, so an empty queue never reads index 0. Only a move at the
                // head of the queue starts the wave.
                if (GameController.Events.EventQueue.Count>0 && GameController.Events.EventQueue[0].name== "EV_move")
                {
                    GameController.GAME.play_sound("jelly_wave_start");
                    start_wave = true;
                }
            }

        }


	}

    /// <summary>
    /// Builds the whole daily level. It must run before play, because Update relies on
    /// battery_places and the jelly wave state set here. All layout choices come from Random after
    /// seeding, so the same date always gives the same level.
    /// </summary>
    public void build_daily()
    {
        print("////////build daily");
        // Example: day 40 with a year value of 3 gives 40 + 3·365 = 1135. The seed depends only on
        // the date, not on the player.
        int seed = GameController.Player.CurDate.DayOfYear + GameController.Player.CurDate.Year * 365;
        // Mathf.Repeat wraps the seed into 0..Length-1. For example, seed 1135 with 4 themes picks
        // index 3, because 1135 = 4·283 + 3.
        ColorTheme = GameController.GAME.color_themes[(int)Mathf.Repeat(seed, GameController.GAME.color_themes.Length)];
        // Seeds Unity's global generator. Every Random call from here on, in this exact order,
        // shapes the layout, so adding, removing or reordering any Random call changes everything
        // built after it.
        Random.InitState(seed);

        z_build = Random.Range(3, 5);
        // The first segment starts at z 3, after the hole row at z -3 and the pickups at z 1.
        z_build = 3;
        // Nine holes cover x -4..4 at z -3, the full width of the grid used by every builder.
        for (int i = 0; i < 9; i++)
        {
            add_obj("hole", new Vector3(-4 + i, 0, -3));
        }

        // Three pickups at x -1, 0 and 1 on row z 1. Each is grenade, jetpack or shotgun_powerUP
        // with equal odds.
        for (int i = -1; i < 2; i++)
        {
            int n1 = Random.Range(0, 3);
            string pickup = "grenade";
            if (n1 == 1)
                pickup = "jetpack";
            if (n1 == 2)
                pickup = "shotgun_powerUP";
            add_obj(pickup, new Vector3(i, 0, 1));
        }

        List<string> list = new List<string>();
        // Picks one of five segment mixes, each ten segments long. Types 1 to 4 are shuffled as
        // they are. Type 0 is trimmed and spread out below.
        int type = Random.Range(0, 5);
        if (type == 4)
        {
            list.Add("build_3_boxes");
            list.Add("build_3_boxes");
            if (Random.Range(0, 2) == 0)
                list.Add("build_3_boxes");
            else
                list.Add("build_burning_line");
            list.Add("build_burning_line");
            list.Add("build_burning_line");
            list.Add("build_half_house");
            list.Add("build_half_house");
            list.Add("build_half_house");
            list.Add("build_jet_choise");
            list.Add("build_simple_house");

            list = ShuffleStringList(list);
        }
        if (type == 3)
        {
            list.Add("build_fort_v1");
            list.Add("build_fort_v1");
            list.Add("build_jet_choise");
            list.Add("build_fort_v1");
            list.Add("build_duel_v1");
            list.Add("build_duel_v1");
            list.Add("build_duel_v1");
            list.Add("build_burning_line");
            list.Add("build_burning_line");
            if (Random.Range(0, 2) == 0)
                list.Add("build_half_house");
            else
                list.Add("build_simple_house");

            list = ShuffleStringList(list);
        }
        if (type == 2)
        {
            list.Add("build_burning_line");
            list.Add("build_burning_line");
            list.Add("build_burning_line");
            list.Add("build_burning_line");
            list.Add("build_burning_line");
            list.Add("build_burning_line");
            list.Add("build_burning_line");
            if (Random.Range(0, 2) == 0)
                list.Add("build_fort_v1");
            else
                list.Add("build_3_boxes");
            if (Random.Range(0, 2) == 0)
                list.Add("build_duel_v1");
            else
                list.Add("build_half_house");
            if (Random.Range(0, 2) == 0)
                list.Add("build_jet_choise");
            else
                list.Add("build_simple_house");

            list = ShuffleStringList(list);
        }
        if (type == 1)
        {
            list.Add("build_half_house");
            list.Add("build_half_house");
            list.Add("build_half_house");
            list.Add("build_simple_house");
            list.Add("build_simple_house");
            list.Add("build_simple_house");
            list.Add("build_simple_house");
            if (Random.Range(0, 2) == 0)
                list.Add("build_burning_line");
            else
                list.Add("build_3_boxes");
            list.Add("build_jet_choise");
            list.Add("build_burning_line");

            list = ShuffleStringList(list);
        }
        if (type == 0)
        {
            list.Add("build_half_house");
            list.Add("build_fort_v1");
            list.Add("build_duel_v1");
            list.Add("build_3_boxes");
            list.Add("build_jet_choise");
            list.Add("build_burning_line");
            list.Add("build_simple_house");
            list.Add("build_half_house");
            list.Add("build_fort_v1");
            list.Add("build_duel_v1");
            list.Add("build_jet_choise");
            list.Add("build_burning_line");
            list.Add("build_simple_house");
            list = ShuffleStringList(list);
            for (int i = 0; i < 3; i++)
            {
                list.RemoveAt(0);
            }
            // Spreads out neighbouring duplicates. bs holds the previous name. A repeat is removed
            // and appended at the end, or put at the front if it sat in the last slot, and i--
            // makes the loop check the new item at the same index. Example: [a, a, b] becomes [a,
            // b, a]. The list length stays at ten because each removal is matched by an insert.
            int count = list.Count;
            string bs = string.Empty;
            for (int i = 0; i < count; i++)
            {
                if (bs == list[i])
                {
                    string ix = list[i];
                    list.RemoveAt(i);
                    if (i < count - 1)
                        list.Add(ix);
                    else
                        list.Insert(0, ix);
                    i--;
                }
                else
                {
                    bs = list[i];
                }
            }
        }

        // Dispatches each name to its builder in list order. A name that matches none of the tests
        // builds nothing.
        foreach (string s in list)
        {          
            if (s == "build_half_house")    
                build_half_house();
            if (s == "build_fort_v1")
                build_fort_v1();
            if (s == "build_duel_v1")
                build_duel_v1();
            if (s == "build_3_boxes")
                build_3_boxes();
            if (s == "build_burning_line")
                build_burning_line();
            if (s == "build_simple_house")
                build_simple_house();
            if (s == "build_jet_choise")
                build_jet_choise();
        }
       
        // The finish area always follows the last shuffled segment.
        build_final();

        // Called only after all seeded placement is done.
        GameController.GAME.reset_random();
        GameController.GAME.share_objs.jelly_wave.SetActive(true);
        // Puts both the visible wave and its target at z -7, four units behind the starting hole
        // row. Update's lerp then starts from rest, and the wave begins behind the player.
        GameController.GAME.share_objs.jelly_wave.transform.position = new Vector3(4, 0, -7);
        GameController.GAME.share_objs.jelly_wave_z = -7;
    }

    /// <summary>
    /// Builds the finish: a row of batteries and boxes, the pump row with the two battery places
    /// that decide the win, then rows that narrow down to a band of holes. It moves the cursor 10
    /// rows forward.
    /// </summary>
    void build_final()
    {
        add_obj("dailypoint_place", new Vector3(0, 0, z_build));
        List<Vector3> l_v3 = new List<Vector3>();
        // Six candidate cells at x -2..3, shuffled so the batteries land in random columns.
        for (int i = -2; i < 4; i++)
        {
            l_v3.Add(new Vector3(i, 0, z_build + 2));
        }
        l_v3 = ShuffleV3List(l_v3);
        // Each of the two batteries has a 1 in 3 chance to be hidden in a box whose content is the
        // battery prefab. Otherwise it lies loose.
        if (Random.Range(0, 3) == 0)
        {
            add_obj("box", l_v3[0]).GetComponent<Crate>().content = GameController.Editor.find_object("battery");
        }
        else
            add_obj("battery", l_v3[0]);

        if (Random.Range(0, 3) == 0)
        {
            add_obj("box", l_v3[1]).GetComponent<Crate>().content = GameController.Editor.find_object("battery");
        }
        else
            add_obj("battery", l_v3[1]);

        // Shuffled cells 2 to 4 may get boxes, and cell 5 stays empty. Each gets a box with odds
        // 1/2. A box holds an enemy 1/4 of the time: mops half of those, kraken 1/6 of the rest,
        // otherwise sucker. That makes a kraken box in a given cell 1/96.
        for (int i = 0; i < 3; i++)
        {
            if (Random.Range(0, 2) == 0)
            {
                GameObject o = add_obj("box", l_v3[2 + i]);
                if (Random.Range(0, 4) == 0)
                {
                    if (Random.Range(0, 2) == 0)
                        o.GetComponent<Crate>().content = GameController.Editor.find_object("mops");
                    else
                    {
                        if (Random.Range(0, 6) == 0)
                            o.GetComponent<Crate>().content = GameController.Editor.find_object("kraken");
                        else                        
                            o.GetComponent<Crate>().content = GameController.Editor.find_object("sucker");
                    }
                }
            }
        }

        // The pump and a dummy share cell x -2. The pump's animation is kept in daily_pump.
        daily_pump = add_obj("daily_pump", new Vector3(-2, 0, z_build + 3)).transform.GetChild(0).GetComponent<Animation>();
        add_obj("dummy", new Vector3(-2, 0, z_build + 3));
        add_obj("dummy", new Vector3(-1, 0, z_build + 3));
        add_obj("dummy", new Vector3(0, 0, z_build + 3));
        // These two transforms, at x 1 and 2 on row z_build+3, are the only places build_final
        // adds to the win check.
        battery_places.Add(add_obj("battery_place", new Vector3(1, 0, z_build + 3)).transform);
        battery_places.Add(add_obj("battery_place", new Vector3(2, 0, z_build + 3)).transform);
        add_obj("hole", new Vector3(3, 0, z_build + 3));
        add_obj("hole", new Vector3(4, 0, z_build + 3));

        // Row z_build+4 has dummies at x -3..2 and holes at x -4, 3 and 4. Row z_build+5 narrows
        // to dummies at x -2..2.
        for (int i = -3; i < 3; i++)
        {
            add_obj("dummy", new Vector3(i, 0, z_build + 4));
        }

        add_obj("hole", new Vector3(-4, 0, z_build + 4));
        add_obj("hole", new Vector3(3, 0, z_build + 4));
        add_obj("hole", new Vector3(4, 0, z_build + 4));

        for (int i = -2; i < 3; i++)
        {
            add_obj("dummy", new Vector3(i, 0, z_build + 5));
        }

        add_obj("hole", new Vector3(-4, 0, z_build + 5));
        add_obj("hole", new Vector3(-3, 0, z_build + 5));
        add_obj("hole", new Vector3(3, 0, z_build + 5));
        add_obj("hole", new Vector3(4, 0, z_build + 5));

        // Three full rows of holes at z_build+6..+8 across x -4..4 close the level behind the
        // finish.
        for (int i = -4; i < 5; i++)
        {
            add_obj("hole", new Vector3(i, 0, z_build + 6));
            add_obj("hole", new Vector3(i, 0, z_build + 7));
            add_obj("hole", new Vector3(i, 0, z_build + 8));
        }
        // The cursor moves past the nine rows used (offsets 0 to 8) plus one spare.
        z_build += 10;
    }

    /// <summary>
    /// Builds a walled house on one side of the lane and a strip of gaps on the other side. The
    /// house spans x minX..maxX and rows z_build..z_build+len_Z. Its front wall has one or two
    /// openings. Its back wall has a door or crack unless the house is a boss house. When the front
    /// entrance is blocked, the house becomes a boss house, and the way through is the side strip.
    /// </summary>
    void build_half_house()
    {
        // The cursor moves one row first, so the checkpoint at z_build-2 sits one row before the
        // cursor value on entry.
        z_build = z_build + 1;
        int i = 0;
        add_obj("dailypoint_place", new Vector3(0, 0, z_build-2));
        // House depth is 4 to 6 rows, because the upper bound of Random.Range is excluded for
        // ints.
        int len_Z = Random.Range(4, 7);
        int mult = Random.Range(0, 2) * 2 - 1;
        int minX = 0;
        int maxX = 0;
        int minL = 0;
        int maxL = 0;
        bool is_boss = false;
        List<GameObject> SHOWENES = new List<GameObject>();
        // The house goes left or right at even odds. Example for the left: minX -4, maxX 0 gives a
        // house at x -4..0 and the strip at x 1..4. The right side mirrors this.
        if (Random.Range(0, 2) == 0)
        {
            minX = -4;
            maxX = Random.Range(-1, 2);
            minL = maxX + 1;
            maxL = 4;
        }
        else
        {
            minX = Random.Range(-1, 2);
            maxX = 4;
            minL = -4;
            maxL = minX - 1;

        }

        // ShuffleStringList empties its input, so the result must be reassigned each time. Two
        // separate shuffles give two independent picks, which can be the same type.
        List<string> l_s = new List<string>();
        l_s.Add("door");
        l_s.Add("door_break");
        l_s.Add("door_block");
        l_s.Add("wall_crack");
        l_s = ShuffleStringList(l_s);
        string st = l_s[0];
        l_s = ShuffleStringList(l_s);
        string st1 = l_s[0];
        // Random.Range excludes its upper bound, so openings always fall strictly between the
        // corner columns minX and maxX.
        int wall_i1 = Random.Range(minX + 1, maxX);
        int wall_i2 = wall_i1;
        // One time in three a second opening is rolled. If it lands on the same column, only one
        // opening is placed.
        if (Random.Range(0, 3) == 0)
            wall_i2 = Random.Range(minX + 1, maxX);
        SHOWENES.Add(add_obj(st, new Vector3(wall_i1, 0, z_build)));
        if (wall_i2 != wall_i1)
            SHOWENES.Add(add_obj(st1, new Vector3(wall_i2, 0, z_build)));
        // A cracked opening gets an explosive in front of it on row z_build-1. One time in five
        // that is a bang_tank right before the crack. Otherwise it is a barrel in one of the two
        // corner columns.
        if (st == "wall_crack" || (wall_i1!=wall_i2 && st1 == "wall_crack"))
        {
            if (Random.Range(0, 5) == 0)
            {
                if (st == "wall_crack")
                    add_obj("bang_tank", new Vector3(wall_i1, 0, z_build - 1));
                else
                    add_obj("bang_tank", new Vector3(wall_i2, 0, z_build - 1));
            }
            else
            {
                if (Random.Range(0, 2) == 0)
                    add_obj("barrel", new Vector3(minX, 0, z_build - 1));
                else
                    add_obj("barrel", new Vector3(maxX, 0, z_build - 1));
            }

        }

        // The house is a boss house when its only opening is a door_block, or when both different
        // openings are door_blocks. A boss house gets a solid back wall and no interior enemies or
        // loot, and its side strip always gets an obstacle column.
        if ((st=="door_block" && wall_i1==wall_i2) || (st == "door_block" && st1 == "door_block" && wall_i1 != wall_i2))
        {
            is_boss = true;
        }


        // The front wall covers minX..maxX except the opening columns.
        for (int x = minX; x < (maxX + 1); x++)
        {
            if (!((x == wall_i1) | (x == wall_i2)))
                add_obj("wall", new Vector3(x, 0, z_build));
        }

        // Side walls fill the rows between the front wall and the back wall on both corner
        // columns.
        for (i = 1; i < len_Z; i++)
        {
            add_obj("wall", new Vector3(minX, 0, z_build + i));
            add_obj("wall", new Vector3(maxX, 0, z_build + i));
        }
        l_s = new List<string>(); //door or wall_crack
        l_s.Add("door");
        l_s.Add("wall_crack");
        l_s = ShuffleStringList(l_s);
        string st2 = l_s[0];
        // Picks the back exit column inside the house. It is placed only for non-boss houses.
        int wall_i3 = Random.Range(minX + 1, maxX);
        if (!is_boss)
            add_obj(st2, new Vector3(wall_i3, 0, z_build + len_Z));
        if (st2 == "wall_crack" && !is_boss)
        {

            // The back crack gets a bang_tank in front of it, or a barrel in a random interior
            // column, one row inside the house. Either one is added to SHOWENES so enemies can be
            // tied to it.
            if (Random.Range(0, 5) == 0)
                SHOWENES.Add(add_obj("bang_tank", new Vector3(wall_i3, 0, z_build + len_Z - 1)));
            else
                SHOWENES.Add(add_obj("barrel", new Vector3(Random.Range(minX + 1, maxX), 0, z_build + len_Z - 1)));
        }

        // A boss house gets an unbroken back wall. Otherwise the exit column stays open for the
        // door or crack placed above.
        for (int x = minX; x < (maxX + 1); x++)
        {
            if (is_boss || (!is_boss & !(x == wall_i3)))
                add_obj("wall", new Vector3(x, 0, z_build + len_Z));
        }

        // The hider goes in the inner front corner. check_hiders then stretches its mesh to the
        // surrounding walls.
        if (use_hiders)
        {
            GameObject hi = add_obj("hider", new Vector3(minX + 1, 0, z_build + 1));
            check_hiders(hi.GetComponent<hider>());
        }

        // Interior contents are built only for non-boss houses. Half the time there are enemies: a
        // single kraken one time in ten, otherwise up to three small enemies.
        if (!is_boss)
        {
            if (Random.Range(0, 2) == 0)
            {
                if (Random.Range(0, 10) == 0)
                {
                    add_obj("kraken", new Vector3(Random.Range(minX + 1, maxX), 0, z_build + len_Z - 1));
                }
                else
                {
                    List<string> l_ss = new List<string>(); //mops spider sucker 
                    l_ss.Add("mops");
                    l_ss.Add("sucker");
                    l_ss.Add("spider");
                    for (i = 0; i < 3; i++)
                    {
                        // Each of the three tries picks a random interior cell in rows
                        // z_build+1..z_build+len_Z-2 and places an enemy only if get_obj finds
                        // nothing there and a coin flip passes.
                        Vector3 v3 = new Vector3(Random.Range(minX + 1, maxX), 0, Random.Range(z_build + 1, z_build+len_Z - 1));
                        l_ss = ShuffleStringList(l_ss);
                        if (get_obj(v3, null, true) == null && Random.Range(0, 2) == 0)
                        {
                            Enemy ene = add_obj(l_ss[0], v3).GetComponent<Enemy>();
                            
                            // Half the time the new enemy's show_after gets one random entry from
                            // the openings, explosives or earlier enemies. The enemy is then added
                            // to the pool so later enemies can chain to it.
                            SHOWENES = ShuffleGoList(SHOWENES);
                            if (Random.Range(0, 2) == 0 && SHOWENES.Count > 0)
                            {
                                ene.show_after.Add(SHOWENES[0]);
                            }
                            SHOWENES.Add(ene.gameObject);
                        }
                    }
                }
            }

            // Loot table with 11 boxes and 4 pickups, so each try that places something yields a
            // box 11 times in 15.
            l_s = new List<string>(); //random box
            l_s.Add("box");
            l_s.Add("box");
            l_s.Add("box");
            l_s.Add("box");
            l_s.Add("box");
            l_s.Add("box");
            l_s.Add("box");
            l_s.Add("box");
            l_s.Add("box");
            l_s.Add("box");
            l_s.Add("box");
            l_s.Add("health");
            l_s.Add("grenade");
            l_s.Add("jetpack");
            l_s.Add("shotgun_powerUP");
            for (i = 0; i < 5; i++)
            {
                l_s = ShuffleStringList(l_s);
                Vector3 v3 = new Vector3(Random.Range(minX + 1, maxX), 0, Random.Range(z_build + 1, z_build + len_Z - 1));
                if (get_obj(v3, null, true) == null && Random.Range(0, 2) == 0)
                {
                    // Only crates have a Crate component. Pickups get null here and keep no
                    // content, while boxes are filled with the rnd_obj prefab.
                    Crate crate = add_obj(l_s[0], v3).GetComponent<Crate>();
                    if (crate != null)
                        crate.content = GameController.Editor.find_object("rnd_obj");
                }
            }
        }
        //end if !is_boss                

        int posOBST = -5;
        // posOBST starts at -5, outside the grid, so no strip column is skipped unless one is
        // picked below. lengthOBST is the number of strip rows that get blocked.
        int lengthOBST = 1;
        bool is_jelly = false;
        // A jelly strip, made of walls and cracks instead of holes, only happens in boss houses,
        // one time in ten.
        if (Random.Range(0, 10) == 0 && is_boss)
        {
            is_jelly = true;
        }

        


        if (is_boss)
        {
            lengthOBST = Random.Range(1, 3);
        }
        
        // Boss houses always, and other houses one time in eight, leave one strip column open as a
        // way past the gaps.
        if (is_boss || Random.Range(0, 8) == 1)
        {
            posOBST = Random.Range(minL, maxL + 1);
            l_s = new List<string>();
            l_s.Add("box");
            l_s.Add("barrel");
            l_s.Add("iron_box");
            // Values 3..29 pass, so the open column gets a box, barrel or iron_box 27 times in 30,
            // at a random row within the blocked rows.
            if (Random.Range(0, 30) > 2)
            {
                l_s = ShuffleStringList(l_s);
                add_obj(l_s[0], new Vector3(posOBST, 0, z_build + Random.Range(0, lengthOBST)));
            }
        }

            
         
        
        bool is_burn = false;
        int burn_step = Random.Range(0, 3);
        int burn_frame = 0;
        // || skips the second roll when the first succeeds, so the count of Random calls here
        // varies and shifts every later seeded roll.
        if (Random.Range(0, 10) == 0 || (Random.Range(0, 3)==0 & is_boss))
        {
            is_burn = true;
        }

        // Every strip column except posOBST gets lengthOBST rows of holes, or of walls and cracks
        // for jelly. When burning, every column, including posOBST, gets a fire on row z_build-1.
        for (int x = minL; x < maxL + 1; x++)
        {
            if (posOBST != x)
            {
                for (int s = 0; s < lengthOBST; s++)
                {
                    if (is_jelly)
                    {
                        if (Random.Range(0, 3) == 0)
                        {
                            add_obj("wall_crack", new Vector3(x, 0, z_build + s));
                        }
                        else
                            add_obj("wall", new Vector3(x, 0, z_build + s));

                    }
                    else
                        add_obj("hole", new Vector3(x, 0, z_build + s));
                }
            }
            if (is_burn)
            {
                // Burn frames step by burn_step and wrap to 0 above 2. For a step of 2 the frames
                // are 2, 0, 2, 0...; for a step of 0 they all share frame 0.
                burn_frame = burn_frame + burn_step;
                if (burn_frame > 2)
                    burn_frame = 0;
                add_obj("burning_place", new Vector3(x, 0, z_build - 1)).GetComponent<Fobj>().UvAnimator.setframe(burn_frame);
            }
        }

        // pos1 -5 is again an off-grid value, so non-boss houses skip no column on the strip's far
        // edge.
        int pos1 = -5;

        if (is_boss)
            pos1 = Random.Range(minL, maxL + 1);
        // The far edge row at z_build+len_Z is either all holes, minus pos1, or walls with 1-in-3
        // cracks. In the wall version, pos1 gets a door, door_break, iron_box or box for rolls 0
        // to 3 and stays open for rolls 4 to 6.
        int r_hole = Random.Range(0, 2);
        for (int x = minL; x < maxL + 1; x++)
        {
            if (r_hole == 0 && x != pos1)
                add_obj("hole", new Vector3(x, 0, z_build + len_Z));
            if (r_hole == 1)
            {
                if (x != pos1)
                {
                    if (Random.Range(0, 3) == 0)
                    {
                        add_obj("wall_crack", new Vector3(x, 0, z_build + len_Z));
                    }
                    else
                        add_obj("wall", new Vector3(x, 0, z_build + len_Z));
                }
                else
                {
                    int i_door_box = Random.Range(0, 7);
                    if (i_door_box == 0)
                        add_obj("door", new Vector3(x, 0, z_build + len_Z));
                    if (i_door_box == 1)
                        add_obj("door_break", new Vector3(x, 0, z_build + len_Z));
                    if (i_door_box == 2)
                        add_obj("iron_box", new Vector3(x, 0, z_build + len_Z));
                    if (i_door_box == 3)
                        add_obj("box", new Vector3(x, 0, z_build + len_Z));
                }
            }
        }

        // Past the blocked rows, the strip gets a kraken when jelly. Otherwise it gets a spider
        // for rolls 2 to 4 of 5, plus up to three enemies, each tied half the time to that spider
        // through show_after.
        if (is_jelly)
            add_obj("kraken", new Vector3(Random.Range(minL, maxL+1), 0, z_build + 1+lengthOBST));
        else if (Random.Range(0, 5) > 1)
        {
            GameObject oo = add_obj("spider", new Vector3(Random.Range(minL, maxL + 1), 0, z_build + 1 + lengthOBST));
            List<string> l_ss = new List<string>(); //mops spider sucker 
            l_ss.Add("mops");
            l_ss.Add("sucker");
            l_ss.Add("spider");
            for (i = 0; i < 3; i++)
            {
                if (Random.Range(0, 2) == 0)
                {
                    // Enemies are placed only in empty cells between the blocked rows and the far
                    // edge row.
                    Vector3 v3 = new Vector3(Random.Range(minL, maxL + 1), 0, Random.Range(z_build + 1 + lengthOBST, z_build + len_Z));
                    if (get_obj(v3, null, true) == null)
                    {
                        l_ss = ShuffleStringList(l_ss);
                        Enemy ene = add_obj(l_ss[0], v3).GetComponent<Enemy>();

                        if (Random.Range(0, 2) == 0)
                        {
                            ene.show_after.Add(oo);
                        }
                    }
                }
            }
        }

        // Same 15-entry loot table as inside the house, rolled five times over the strip's open
        // rows.
        l_s = new List<string>(); //random box
        l_s.Add("box");
        l_s.Add("box");
        l_s.Add("box");
        l_s.Add("box");
        l_s.Add("box");
        l_s.Add("box");
        l_s.Add("box");
        l_s.Add("box");
        l_s.Add("box");
        l_s.Add("box");
        l_s.Add("box");
        l_s.Add("health");
        l_s.Add("grenade");
        l_s.Add("jetpack");
        l_s.Add("shotgun_powerUP");
        for (i = 0; i < 5; i++)
        {
            l_s = ShuffleStringList(l_s);
            Vector3 v3 = new Vector3(Random.Range(minL, maxL + 1), 0, Random.Range(z_build + 1 + lengthOBST, z_build + len_Z));
            if (get_obj(v3, null, true) == null && Random.Range(0, 2) == 0)
            {
                Crate crate = add_obj(l_s[0], v3).GetComponent<Crate>();
                if (crate != null)
                    crate.content = GameController.Editor.find_object("rnd_obj");
            }
        }
        // Example: a cursor of 10 on entry becomes 11 at the start, and with len_Z 5 it ends at 11
        // + 2 + 5 = 18.
        z_build = z_build + 2 + len_Z;
    }
    /// <summary>
    /// Builds a fort mirrored about x 0: a front row, side columns at ±with, a back row, two
    /// spiders in the centre column, and then either burning lanes or broken floor and ambush
    /// enemies on the outer columns.
    /// </summary>
    void build_fort_v1()
    {
        add_obj("dailypoint_place", new Vector3(0, 0, z_build - 1));
        // with is 1 or 2, the half-width. lenth is 3 to 5, the distance from the front row to the
        // back row.
        int with = Random.Range(1, 3);
        int lenth = Random.Range(3, 6);

        List<string> l_s = new List<string>();
        l_s.Add("wall");
        l_s.Add("wall_crack");
        l_s.Add("hole");
        // The centre cell takes the first shuffled type, then the list is reshuffled once. Every
        // mirrored pair x and -x shares the new first type. Example with 2: x 0 is one type, and x
        // ±1 and ±2 are all a second type.
        l_s = ShuffleStringList(l_s);
        for (int x = 0; x < with + 1; x++)
        {
            if (x > 0)
            {
                add_obj(l_s[0], new Vector3(x, 0, z_build));
                add_obj(l_s[0], new Vector3(-x, 0, z_build));
            }
            else
            {
                add_obj(l_s[0], new Vector3(x, 0, z_build));
                l_s = ShuffleStringList(l_s);
            }
        }

        l_s = ShuffleStringList(l_s);
        // The first and last inner rows of the side columns are always holes, and the rows between
        // use one shuffled type. With lenth 3, both inner rows are end rows, so the sides are all
        // holes.
        for (int z = 1; z < lenth; z++)
        {
            if (z == 1 || z == (lenth - 1))
            {
                add_obj("hole", new Vector3(with, 0, z_build + z));
                add_obj("hole", new Vector3(-with, 0, z_build + z));
            }
            else
            {
                add_obj(l_s[0], new Vector3(with, 0, z_build + z));
                add_obj(l_s[0], new Vector3(-with, 0, z_build + z));
            }

        }
        // broken_place joins the three types only for the back row and for the corner caps below,
        // giving four choices.
        l_s.Add("broken_place");
        l_s = ShuffleStringList(l_s);
        for (int x = 0; x < with + 1; x++)
        {
            if (x > 0)
            {
                add_obj(l_s[0], new Vector3(x, 0, z_build + lenth));
                add_obj(l_s[0], new Vector3(-x, 0, z_build + lenth));
            }
            else
            {
                add_obj(l_s[0], new Vector3(x, 0, z_build + lenth));
                l_s = ShuffleStringList(l_s);
            }
        }

        // Spiders sit in the centre column on the first and last inner rows.
        add_obj("spider", new Vector3(0, 0, z_build + 1));
        add_obj("spider", new Vector3(0, 0, z_build + (lenth - 1)));
        // Only forts with width 2 and lenth 4 or more get a centre item at z_build+2, plus the
        // same item at z_build+3 when lenth is 5. It is a barrel for roll 0, otherwise one of four
        // pickups.
        if (with == 2 & lenth > 3)
        {
            string str1 = "barrel";
            int str1_i = Random.Range(0, 5);
            if (str1_i == 1)
                str1 = "health";
            if (str1_i == 2)
                str1 = "grenade";
            if (str1_i == 3)
                str1 = "shotgun_powerUP";
            if (str1_i == 4)
                str1 = "jetpack";
            add_obj(str1, new Vector3(0, 0, z_build + 2));
            if (lenth == 5)
                add_obj(str1, new Vector3(0, 0, z_build + 3));

        }

        bool is_burn = false;
        // Narrow forts always get fire lanes at x ±4 on every inner row. Each row has a 1-in-4
        // chance, used at most once, to move that pair in to x ±3.
        if (with == 1)
        {
            bool burn_once = false;
            is_burn = true;
            for (int i = 1; i < lenth; i++)
            {
                if (!burn_once && Random.Range(0, 4) == 0)
                {
                    burn_once = true;
                    add_obj("burning_place", new Vector3(-3, 0, z_build+i));
                    add_obj("burning_place", new Vector3(3, 0, z_build + i));
                }
                else
                {
                    add_obj("burning_place", new Vector3(-4, 0, z_build + i));
                    add_obj("burning_place", new Vector3(4, 0, z_build + i));
                }
            }

            // Each coin flip caps the front corners (row z_build) or the back corners (row
            // z_build+lenth) at x ±4 with a type from the four-type list.
            if (Random.Range(0, 2) == 0)
            {

                l_s = ShuffleStringList(l_s);
                add_obj(l_s[0], new Vector3(4, 0, z_build));
                add_obj(l_s[0], new Vector3(-4, 0, z_build));
            }
            if (Random.Range(0, 2) == 0)
            {
                l_s = ShuffleStringList(l_s);
                add_obj(l_s[0], new Vector3(4, 0, z_build + lenth));
                add_obj(l_s[0], new Vector3(-4, 0, z_build + lenth));
            }
        }
        else
        {
            // Wide forts burn one time in three, with each inner row independently at ±3 or ±4.
            if (Random.Range(0, 3) == 0)
            {
                is_burn = true;
                for (int i = 1; i < lenth; i++)
                {
                    if (Random.Range(0, 2) == 0)
                    {
                        add_obj("burning_place", new Vector3(-3, 0, z_build + i));
                        add_obj("burning_place", new Vector3(3, 0, z_build + i));
                    }
                    else
                    {
                        add_obj("burning_place", new Vector3(-4, 0, z_build + i));
                        add_obj("burning_place", new Vector3(4, 0, z_build + i));
                    }
                }
            }
        }

        // Forts without fire get broken floor four times in five, on every other row from z_build
        // to z_build+lenth.
        if (!is_burn)
        {
            if (Random.Range(0, 5) < 4)
            {

                int r_once_h = Random.Range(0, 2);
                for (int i = 0; i < (lenth + 1); i++)
                {
                    if (r_once_h == 0)
                    {
                        if (Random.Range(0, 2) == 0)
                        {
                            add_obj("broken_place", new Vector3(4, 0, z_build + i));
                            add_obj("broken_place", new Vector3(-4, 0, z_build + i));

                        }
                        else
                        {
                            add_obj("broken_place", new Vector3(3, 0, z_build + i));
                            add_obj("broken_place", new Vector3(-3, 0, z_build + i));
                        }
                    }
                    // r_once_h alternates 0, 1, 0, 1 or 1, 0, 1, 0, because it wraps from -1 to 1.
                    // Cells are placed only on the 0 rows, so starting at 0 uses rows 0, 2, 4 and
                    // starting at 1 uses rows 1, 3, 5.
                    r_once_h = r_once_h - 1;
                    if (r_once_h < 0)
                        r_once_h = 1;
                }
            }
            // Optional ambush on each outer side: an enemy at row z_build+3 whose show_after is an
            // autodestroy trigger on that column. A plain trigger one column inward, in one of the
            // first three rows, is linked as a child of that trigger.
            if (Random.Range(0, 2) == 0)
            {
                List<string> l_ss = new List<string>(); //mops spider sucker  
                l_ss.Add("spider");
                l_ss.Add("mops");
                l_ss.Add("sucker");
                l_ss = ShuffleStringList(l_ss);
                Enemy ss = add_obj(l_ss[0], new Vector3(4, 0, z_build + 3)).GetComponent<Enemy>();
                GameObject l1 = add_obj("trigger_autodestroy", new Vector3(4, 0, z_build + Random.Range(0, 3)));
                GameObject l2 = add_obj("trigger", new Vector3(3, 0, z_build + Random.Range(0, 3)));
                l1.GetComponent<trigger>().childs.Add(l2.transform);
                ss.show_after.Add(l1);
            }
            if (Random.Range(0, 2) == 0)
            {
                List<string> l_ss = new List<string>(); //mops spider sucker  
                l_ss.Add("spider");
                l_ss.Add("mops");
                l_ss.Add("sucker");
                l_ss = ShuffleStringList(l_ss);
                Enemy ss = add_obj(l_ss[0], new Vector3(-4, 0, z_build + 3)).GetComponent<Enemy>();
                GameObject l1 = add_obj("trigger_autodestroy", new Vector3(-4, 0, z_build + Random.Range(0, 3)));
                GameObject l2 = add_obj("trigger", new Vector3(-3, 0, z_build + Random.Range(0, 3)));
                l1.GetComponent<trigger>().childs.Add(l2.transform);
                ss.show_after.Add(l1);
            }
        }

        // The cursor moves past the back row plus one spare row.
        z_build = z_build + 2 + lenth;
    }
    /// <summary>
    /// Builds a five-column arena at x -2..2 over lenth rows. The centre column has obstacles, the
    /// other cells burn on a countdown or break, and the outer columns are mostly holes with one
    /// spider on each side.
    /// </summary>
    void build_duel_v1()
    {
        add_obj("dailypoint_place", new Vector3(0, 0, z_build - 1));
        int cnt = 0;
        int lenth = Random.Range(4, 7);
        int burn_every = Random.Range(3, 5);
        // burn_cnt counts down once per cell, and when it drops below 1 the cell burns and the
        // countdown restarts at burn_every. So fire appears every 3 or 4 cells.
        int burn_cnt = Random.Range(0, burn_every);
        // Ranges 0 to 3. A limit of 0 gives no broken floor, because the countdown is at least 1
        // whenever that branch runs.
        int broken_limit = Random.Range(0, 4);
        for (int z = 0; z < lenth; z++)
        {
            for (int x = -2; x < 3; x++)
            {
                // The countdown drops on every cell, including obstacle cells, so obstacles shift
                // where the next fire lands.
                burn_cnt--;
                // && binds before ||. The centre cell of row 1 is always an obstacle, and other
                // centre cells are one 1 in 5. Because & does not short-circuit, a Random number
                // is drawn for every cell the first test does not match.
                if (z == 1 && x == 0 || (x == 0 & Random.Range(0, 5) == 0))
                {                  
                    string obst = "hole";
                    cnt = Random.Range(0, 3);
                    if (cnt == 1)
                        obst = "wall";
                    if (cnt == 2)
                        obst = "wall_crack";
                    add_obj(obst, new Vector3(x, 0, z_build + z));
                }
                else
                {
                    if (burn_cnt < 1)
                    {
                        add_obj("burning_place", new Vector3(x, 0, z_build + z));
                        burn_cnt = burn_every;
                    }
                    else
                    {
                        // Broken floor goes only where the countdown is still below broken_limit.
                        // Larger values give more broken floor.
                        if (broken_limit > burn_cnt)
                            add_obj("broken_place", new Vector3(x, 0, z_build + z));
                    }
                }
            }
        }



        // The two front corner pairs at x ±3, ±4 are each independently a hole, wall or
        // wall_crack.
        string side_obst = "hole";
        cnt = Random.Range(0, 3);
        if (cnt == 1)
            side_obst = "wall";
        if (cnt == 2)
            side_obst = "wall_crack";

        add_obj(side_obst, new Vector3(-4, 0, z_build + 0));
        add_obj(side_obst, new Vector3(-3, 0, z_build + 0));
        side_obst = "hole";
        cnt = Random.Range(0, 3);
        if (cnt == 1)
            side_obst = "wall";
        if (cnt == 2)
            side_obst = "wall_crack";
        add_obj(side_obst, new Vector3(4, 0, z_build + 0));
        add_obj(side_obst, new Vector3(3, 0, z_build + 0));

        // Inner rows have holes at x ±3 only, which leaves x ±4 free for the spiders.
        for (int z = 1; z < lenth - 1; z++)
        {
            add_obj("hole", new Vector3(3, 0, z_build + z));
            add_obj("hole", new Vector3(-3, 0, z_build + z));
        }
        // The back corner pairs also allow broken_place, so each is one of four types.
        side_obst = "hole";
        cnt = Random.Range(0, 4);
        if (cnt == 1)
            side_obst = "wall";
        if (cnt == 2)
            side_obst = "broken_place";
        if (cnt == 3)
            side_obst = "wall_crack";

        add_obj(side_obst, new Vector3(-4, 0, z_build + lenth - 1));
        add_obj(side_obst, new Vector3(-3, 0, z_build + lenth - 1));

        side_obst = "hole";
        cnt = Random.Range(0, 4);
        if (cnt == 1)
            side_obst = "wall";
        if (cnt == 2)
            side_obst = "broken_place";
        if (cnt == 3)
            side_obst = "wall_crack";
        add_obj(side_obst, new Vector3(4, 0, z_build + lenth - 1));
        add_obj(side_obst, new Vector3(3, 0, z_build + lenth - 1));
        // One spider on each side at x ±4, on a random row between the first and last rows.
        add_obj("spider", new Vector3(4, 0, z_build + Random.Range(1, lenth-1)));
        add_obj("spider", new Vector3(-4, 0, z_build + Random.Range(1, lenth-1)));
        // The cursor moves past the arena plus one spare row.
        z_build = z_build + 1 + lenth;
    }
    /// <summary>
    /// Builds a gate puzzle. A row of three boxes holds exactly one battery and two enemies. Behind
    /// it, a battery_place at the centre feeds this segment's gates in the back row.
    /// </summary>
    void build_3_boxes()
    {
        add_obj("dailypoint_place", new Vector3(0, 0, z_build - 1));
        List<string> l_s = new List<string>();
        l_s.Add("mops");
        l_s.Add("sucker");
        GameObject o;
        // cnt decides which box, at x -1, 0 or 1, holds the battery. The other two hold mops or
        // sucker from separate shuffles, so both can be the same enemy.
        int cnt = Random.Range(0, 3);
        o = add_obj("box", new Vector3(-1, 0, z_build));
        if (cnt == 0)
            o.GetComponent<Crate>().content = GameController.Editor.find_object("battery");
        else
        {
            l_s = ShuffleStringList(l_s);
            o.GetComponent<Crate>().content = GameController.Editor.find_object(l_s[0]);
        }
        o = add_obj("box", new Vector3(0, 0, z_build));
        if (cnt == 1)
            o.GetComponent<Crate>().content = GameController.Editor.find_object("battery");
        else
        {
            l_s = ShuffleStringList(l_s);
            o.GetComponent<Crate>().content = GameController.Editor.find_object(l_s[0]);
        }
        o = add_obj("box", new Vector3(1, 0, z_build));
        if (cnt == 2)
            o.GetComponent<Crate>().content = GameController.Editor.find_object("battery");
        else
        {
            l_s = ShuffleStringList(l_s);
            o.GetComponent<Crate>().content = GameController.Editor.find_object(l_s[0]);
        }

        // The outer columns x ±4 on rows 1 to 3 are all holes or all walls.
        string r_holewall = "hole";
        if (Random.Range(0, 2) == 1)
            r_holewall = "wall";
        o = add_obj(r_holewall, new Vector3(-4, 0, z_build + 1));
        o = add_obj(r_holewall, new Vector3(-4, 0, z_build + 2));
        o = add_obj(r_holewall, new Vector3(-4, 0, z_build + 3));
        o = add_obj(r_holewall, new Vector3(4, 0, z_build + 1));
        o = add_obj(r_holewall, new Vector3(4, 0, z_build + 2));
        o = add_obj(r_holewall, new Vector3(4, 0, z_build + 3));
        // Half the time the front row is also closed at x ±2..±4, so the boxes can only be reached
        // through the centre.
        if (Random.Range(0, 2) == 0)
        {
            r_holewall = "hole";
            if (Random.Range(0, 2) == 1)
                r_holewall = "wall";
            o = add_obj(r_holewall, new Vector3(-4, 0, z_build));
            o = add_obj(r_holewall, new Vector3(-3, 0, z_build));
            o = add_obj(r_holewall, new Vector3(-2, 0, z_build));
            o = add_obj(r_holewall, new Vector3(4, 0, z_build));
            o = add_obj(r_holewall, new Vector3(3, 0, z_build));
            o = add_obj(r_holewall, new Vector3(2, 0, z_build));
        }
        // A wall at x 0 on row z_build+3 sits behind the battery place at row z_build+2.
        o = add_obj("wall", new Vector3(0, 0, z_build + 3));
        GameObject battery_place = add_obj("battery_place", new Vector3(0, 0, z_build + 2));
        string r1_holewall = "wall";
        // Roll 0 gives holes, 1 gives cracks, and 2 to 4 give walls for x ±3 in the back row. Half
        // the time rows 1 and 2 get the same type.
        int r1 = Random.Range(0, 5);
        if (r1 == 0)
            r1_holewall = "hole";
        if (r1 == 1)
            r1_holewall = "wall_crack";
        o = add_obj(r1_holewall, new Vector3(-3, 0, z_build + 3));
        o = add_obj(r1_holewall, new Vector3(3, 0, z_build + 3));
        if (Random.Range(0, 2) == 0)
        {
            o = add_obj(r1_holewall, new Vector3(-3, 0, z_build + 2));
            o = add_obj(r1_holewall, new Vector3(3, 0, z_build + 2));
            o = add_obj(r1_holewall, new Vector3(-3, 0, z_build + 1));
            o = add_obj(r1_holewall, new Vector3(3, 0, z_build + 1));
        }
        // r2 is 1 to 3. Roll 1 puts gates at ±1 and ±2. Roll 2 puts gates at ±2 and walls at ±1.
        // Roll 3 puts gates at ±1 and walls at ±2. Every gate's PuzzleGate lists this segment's
        // battery place, and the back row x -3..3 is always fully filled.
        int r2 = Random.Range(1, 4);
        if (r2 == 1 || r2 == 2)
        {
            add_obj("gate", new Vector3(-2, 0, z_build + 3)).GetComponent<PuzzleGate>().battery_places.Add (battery_place.transform);
            add_obj("gate", new Vector3(2, 0, z_build + 3)).GetComponent<PuzzleGate>().battery_places.Add(battery_place.transform);
        }
        if (r2 == 1 || r2 == 3)
        {
            add_obj("gate", new Vector3(-1, 0, z_build + 3)).GetComponent<PuzzleGate>().battery_places.Add(battery_place.transform);
            add_obj("gate", new Vector3(1, 0, z_build + 3)).GetComponent<PuzzleGate>().battery_places.Add(battery_place.transform);
        }
        if (r2 == 2)
        {
            o = add_obj("wall", new Vector3(-1, 0, z_build + 3));
            o = add_obj("wall", new Vector3(1, 0, z_build + 3));
        }
        if (r2 == 3)
        {
            o = add_obj("wall", new Vector3(-2, 0, z_build + 3));
            o = add_obj("wall", new Vector3(2, 0, z_build + 3));
        }

        // One time in six, fire is added on row z_build+2: at ±1, at ±2, or at both.
        if (Random.Range(0, 6) == 0)
        {
            int burn_layout = Random.Range(0, 3);
            if (burn_layout == 0 || burn_layout == 2)
            {
                add_obj("burning_place", new Vector3(-1, 0, z_build + 2));
                add_obj("burning_place", new Vector3(1, 0, z_build + 2));
            }
            if (burn_layout == 1 || burn_layout == 2)
            {
                add_obj("burning_place", new Vector3(-2, 0, z_build + 2));
                add_obj("burning_place", new Vector3(2, 0, z_build + 2));
            }

        }

        // Rows 0 to 3 are used, plus one spare.
        z_build = z_build + 5;
    }
    /// <summary>
    /// Builds five rows where only columns -2, 0 and 2 cross the holes. Two different pickups from
    /// four types sit in pairs at the left and right edges of the middle row, and obstacle cells
    /// sit at ±2 in the outer rows and at ±1 in the middle row.
    /// </summary>
    void build_jet_choise()
    {
        add_obj("dailypoint_place", new Vector3(0, 0, z_build - 1));
        int i = 0;
        // After one shuffle, the first two entries are always two different pickup types.
        List<string> l_s = new List<string>();
        l_s.Add("health");
        l_s.Add("grenade");
        l_s.Add("shotgun_powerUP");
        l_s.Add("jetpack");
        l_s = ShuffleStringList(l_s);
        string str1 = l_s[0];
        string str2 = l_s[1];
        List<string> l_sss = new List<string>();
        List<string> l_sss1 = new List<string>();
        l_sss.Add("broken_place");
        l_sss.Add("hole");
        l_sss.Add("wall_crack");
        // Each side's obstacle list starts as broken_place, hole and wall_crack. Roll 0 overwrites
        // a random slot with wall_crack and roll 1 overwrites one with broken_place, so duplicates
        // happen two times in five. The three entries then go to rows 0, 2 and 4.
        i = Random.Range(0, 5);
        if (i == 0)
            l_sss[Random.Range(0, 3)] = "wall_crack";
        if (i == 1)
            l_sss[Random.Range(0, 3)] = "broken_place";

        l_sss1.Add("broken_place");
        l_sss1.Add("hole");
        l_sss1.Add("wall_crack");
        i = Random.Range(0, 5);
        if (i == 0)
            l_sss1[Random.Range(0, 3)] = "wall_crack";
        if (i == 1)
            l_sss1[Random.Range(0, 3)] = "broken_place";

        l_sss = ShuffleStringList(l_sss);
        l_sss1 = ShuffleStringList(l_sss1);
        // Rows z_build and z_build+4 get holes everywhere except x -2, 0 and 2. The two outer of
        // those columns then get obstacles.
        for (int x = -4; x < 5; x++)
        {
            if (x != 0 && x != -2 && x != 2)
                add_obj("hole", new Vector3(x, 0, z_build));
        }
        add_obj(l_sss[0], new Vector3(-2, 0, z_build));
        add_obj(l_sss1[0], new Vector3(2, 0, z_build));
        z_build++;

        for (int x = -4; x < 5; x++)
        {
            if (!(x == -2) & !(x == 0) & !(x == 2))
                add_obj("hole", new Vector3(x, 0, z_build));
        }
        z_build++;

        // The middle row has no holes. It has obstacles at ±1 and pickups at x ±3 and ±4, with
        // hole rows on both sides of it.
        add_obj(l_sss[1], new Vector3(-1, 0, z_build));
        add_obj(l_sss1[1], new Vector3(1, 0, z_build));
        add_obj(str1, new Vector3(-4, 0, z_build));
        add_obj(str1, new Vector3(-3, 0, z_build));
        add_obj(str2, new Vector3(4, 0, z_build));
        add_obj(str2, new Vector3(3, 0, z_build));
        z_build++;

        for (int x = -4; x < 5; x++)
        {
            if (!(x == -2) & !(x == 0) & !(x == 2))
                add_obj("hole", new Vector3(x, 0, z_build));
        }
        z_build++;
        for (int x = -4; x < 5; x++)
        {
            if (x != 0 && x != -2 && x != 2)
                add_obj("hole", new Vector3(x, 0, z_build));
        }

        add_obj(l_sss[2], new Vector3(-2, 0, z_build));
        add_obj(l_sss1[2], new Vector3(2, 0, z_build));
        // The cursor ends six rows past its start value: four increments plus two.
        z_build = z_build + 2;
    }
    /// <summary>
    /// Lays a band of burning_place across the full width using one of ten patterns. Later rows get
    /// animation frame offsets so the fires cycle out of step. The cursor ends two rows past the
    /// last fire row.
    /// </summary>
    void build_burning_line()
    {
        add_obj("dailypoint_place", new Vector3(0, 0, z_build - 1));
        // Roll 0 is one row of default frames. Roll 2 is two such rows. Rolls 3 and 4 give the
        // second row frame 1 or 2.
        int roll = Random.Range(0, 10);
        if (roll == 0)
        {
            string str1 = "burning_place";
            for (int x = -4; x < 5; x++)
            {
                add_obj(str1, new Vector3(x, 0, z_build));
            }
        }
        // cnt1 alternates 1, 0, 1... per column, so x -4 burns at z_build+1, x -3 at z_build, and
        // so on in a zigzag over two rows.
        if (roll == 1)
        {
            string str1 = "burning_place";
            int cnt1 = 0;
            for (int x = -4; x < 5; x++)
            {
                cnt1++;
                if (cnt1 > 1)
                    cnt1 = 0;
                add_obj(str1, new Vector3(x, 0, z_build + cnt1));
            }
            z_build++;
        }
        if (roll == 2)
        {
            string str1 = "burning_place";
            for (int x = -4; x < 5; x++)
            {
                add_obj(str1, new Vector3(x, 0, z_build));
                add_obj(str1, new Vector3(x, 0, z_build + 1));
            }
            z_build++;
        }
        if (roll == 3)
        {
            string str1 = "burning_place";
            for (int x = -4; x < 5; x++)
            {
                add_obj(str1, new Vector3(x, 0, z_build));
                add_obj(str1, new Vector3(x, 0, z_build + 1)).GetComponent<Fobj>().UvAnimator.setframe(1);
            }
            z_build++;
        }
        if (roll == 4)
        {
            string str1 = "burning_place";
            for (int x = -4; x < 5; x++)
            {
                add_obj(str1, new Vector3(x, 0, z_build));
                add_obj(str1, new Vector3(x, 0, z_build + 1)).GetComponent<Fobj>().UvAnimator.setframe(2);
            }
            z_build++;
        }
        // cnt1 cycles 1, 2, 0 per column, and both rows of a column share that frame.
        if (roll == 5)
        {
            string str1 = "burning_place";
            int cnt1 = 0;
            for (int x = -4; x < 5; x++)
            {
                cnt1++;
                if (cnt1 > 2)
                    cnt1 = 0;
                add_obj(str1, new Vector3(x, 0, z_build)).GetComponent<Fobj>().UvAnimator.setframe(cnt1);
                add_obj(str1, new Vector3(x, 0, z_build + 1)).GetComponent<Fobj>().UvAnimator.setframe(cnt1);
            }
            z_build++;
        }
        // Two steps per column give front and back frames of (1, 2), (0, 1), (2, 0) and then
        // repeat.
        if (roll == 6)
        {
            string str1 = "burning_place";
            int cnt1 = 0;
            for (int x = -4; x < 5; x++)
            {
                cnt1++;
                if (cnt1 > 2)
                    cnt1 = 0;
                add_obj(str1, new Vector3(x, 0, z_build)).GetComponent<Fobj>().UvAnimator.setframe(cnt1);
                cnt1++;
                if (cnt1 > 2)
                    cnt1 = 0;
                add_obj(str1, new Vector3(x, 0, z_build + 1)).GetComponent<Fobj>().UvAnimator.setframe(cnt1);
            }
            z_build++;
        }
        // Steps of 2 wrap 0 to 2 and 4 to 0. Every column therefore gets front frame 2 and back
        // frame 0.
        if (roll == 7)
        {
            string str1 = "burning_place";
            int cnt1 = 0;
            for (int x = -4; x < 5; x++)
            {
                cnt1 = cnt1 + 2;
                if (cnt1 > 2)
                    cnt1 = 0;
                add_obj(str1, new Vector3(x, 0, z_build)).GetComponent<Fobj>().UvAnimator.setframe(cnt1);
                cnt1 = cnt1 + 2;
                if (cnt1 > 2)
                    cnt1 = 0;
                add_obj(str1, new Vector3(x, 0, z_build + 1)).GetComponent<Fobj>().UvAnimator.setframe(cnt1);
            }
            z_build++;
        }
        // Three steps per column give rows z, z+1 and z+2 frames 1, 2 and 0 in every column.
        if (roll == 8)
        {
            string str1 = "burning_place";
            int cnt1 = 0;
            for (int x = -4; x < 5; x++)
            {
                cnt1++;
                if (cnt1 > 2)
                    cnt1 = 0;
                add_obj(str1, new Vector3(x, 0, z_build)).GetComponent<Fobj>().UvAnimator.setframe(cnt1);
                cnt1++;
                if (cnt1 > 2)
                    cnt1 = 0;
                add_obj(str1, new Vector3(x, 0, z_build + 1)).GetComponent<Fobj>().UvAnimator.setframe(cnt1);
                cnt1++;
                if (cnt1 > 2)
                    cnt1 = 0;
                add_obj(str1, new Vector3(x, 0, z_build + 2)).GetComponent<Fobj>().UvAnimator.setframe(cnt1);
            }
            z_build = z_build + 2;
        }
        // Three rows share one frame per column, cycling 1, 2, 0 across the columns.
        if (roll == 9)
        {
            string str1 = "burning_place";
            int cnt1 = 0;
            for (int x = -4; x < 5; x++)
            {
                cnt1++;
                if (cnt1 > 2)
                    cnt1 = 0;
                add_obj(str1, new Vector3(x, 0, z_build)).GetComponent<Fobj>().UvAnimator.setframe(cnt1);
                add_obj(str1, new Vector3(x, 0, z_build + 1)).GetComponent<Fobj>().UvAnimator.setframe(cnt1);
                add_obj(str1, new Vector3(x, 0, z_build + 2)).GetComponent<Fobj>().UvAnimator.setframe(cnt1);
            }
            z_build = z_build + 2;
        }
        // Example: roll 8 adds 2 and then 2 more, so the cursor moves 4 rows.
        z_build = z_build + 2;
    }
    /// <summary>
    /// Builds a house between columns first_rand and second_rand with a front entrance, side walls,
    /// a back wall and contents. The do-while loop can build one more room directly behind it.
    /// Entrances, openings, boxes and enemies collected in l_obst can appear in an enemy's
    /// show_after.
    /// </summary>
    void build_simple_house()
    {
        z_build = z_build + 1;
        add_obj("dailypoint_place", new Vector3(0, 0, z_build-2));
        List<GameObject> l_obst = new List<GameObject>();
        GameObject bonus_box = null;
        // Looks up the rnd_obj prefab once for bonus boxes. It stays null if no editor object has
        // that name.
        foreach (GameObject o in GameController.Editor.objects)
        {
            if (o.name == "rnd_obj")
            {
                bonus_box = o;
                break;
            }
        }
        bool is_boss = false;
        // The starting bounds are -3..-2 and 2..3, and they are pushed outward below if an
        // entrance would fall on them.
        int first_rand = Random.Range(-3, -1);
        int second_rand = Random.Range(2, 4);
        int tempZstartforBoss = z_build;
        // doorPos is mainPos plus 1..6, wrapped by subtracting 7 above 3, so it stays in -3..3 and
        // never equals mainPos. Example: mainPos 2 plus 5 is 7, which wraps to 0.
        int mainPos = Random.Range(-3, 4);
        int doorPos = mainPos + Random.Range(1, 7);
        int bang_pos = mainPos;
        if (doorPos > 3)
            doorPos = doorPos - 7;

        string str1 = "door";
        // The main entrance is a door, door_break or door_block with equal odds.
        int rr = Random.Range(0, 3);
        if (rr == 1)
            str1 = "door_break";
        if (rr == 2)
            str1 = "door_block";
        GameObject o1 = add_obj(str1, new Vector3(mainPos, 0, z_build));
        // A blocked main entrance gets a side entrance at doorPos: a crack 3 times in 5, otherwise
        // door_break or door. Behind it sits an autodestroy trigger. Both go into l_obst.
        if (rr == 2)
        {
            str1 = "wall_crack";
            rr = Random.Range(0, 5);
            if (rr == 1)
                str1 = "door_break";
            if (rr == 2)
                str1 = "door";
            // bang_pos marks where the explosive is placed for a cracked side entrance.
            if (str1 == "wall_crack")
                bang_pos = doorPos;
            o1 = add_obj(str1, new Vector3(doorPos, 0, z_build));
            l_obst.Add(o1);
            o1 = add_obj("trigger_autodestroy", new Vector3(doorPos, 0, z_build + 1));
            l_obst.Add(o1);
        }
        else
        {
            // With an open main entrance, doorPos collapses onto mainPos. One time in eight walls
            // flank the doorway from outside, and one time in eight cacti do.
            l_obst.Add(o1);
            doorPos = mainPos;
            o1 = add_obj("trigger_autodestroy", new Vector3(doorPos, 0, z_build + 1));
            l_obst.Add(o1);
            int r2 = Random.Range(0, 8);
            if (r2 == 0)
            {
                o1 = add_obj("wall", new Vector3(doorPos - 1, 0, z_build - 1));
                o1 = add_obj("wall", new Vector3(doorPos + 1, 0, z_build - 1));
            }
            if (r2 == 1)
            {
                o1 = add_obj("cactus", new Vector3(doorPos - 1, 0, z_build - 1));
                o1 = add_obj("cactus", new Vector3(doorPos + 1, 0, z_build - 1));
            }
        }
        // The bounds move past both entrance columns. Example: mainPos -3 forces first_rand to -4.
        if (first_rand >= mainPos)
            first_rand = mainPos - 1;
        if (first_rand >= doorPos)
            first_rand = doorPos - 1;

        if (second_rand <= mainPos)
            second_rand = mainPos + 1;
        if (second_rand <= doorPos)
            second_rand = doorPos + 1;

        // The front wall spans first_rand..second_rand inclusive, except the entrance columns.
        for (int i = 0; i < (second_rand - first_rand + 1); i++)
        {
            int pos = first_rand + i;
            if (!(pos == doorPos) & !(pos == mainPos))
                o1 = add_obj("wall", new Vector3(pos, 0, z_build));

        }
        // Only a cracked side entrance gets an explosive. A bang_tank lands within one column of
        // bang_pos. A barrel lands within three columns, clamped to the wall span.
        if (str1 == "wall_crack")
        {
            string str2 = "barrel";
            if (Random.Range(0, 2) == 0)
            {
                str2 = "bang_tank";
                bang_pos = bang_pos + Random.Range(-1, 2);
            }
            else
            {
                bang_pos = bang_pos + Random.Range(-3, 4);
                bang_pos = Mathf.Clamp(bang_pos, first_rand, second_rand);
            }
            o1 = add_obj(str2, new Vector3(bang_pos, 0, z_build - 1));
        }

        bool build_again;
        // The first pass builds the main room. A second pass builds a room behind it, starting at
        // the current cursor.
        do
        {
            build_again = false;
            // i1 is the number of side wall rows, 3 to 5. banger picks one of those rows, from
            // offset 2 to i1-1, for a possible side crack.
            int i1 = Random.Range(3, 6);
            int banger = z_build + Random.Range(2, i1);
            // db chooses a crack in the left wall (-1), the right wall (1) or no side exit (0). It
            // is forced to 0 for rolls 2 to 4 of 5, when i1 is 3, or when that wall lies on the
            // grid edge.
            int db = Random.Range(-1, 2);
            if (Random.Range(0, 5) > 1 || i1 == 3)
                db = 0;
            if (second_rand == 4 && db == 1)
                db = 0;
            if (first_rand == -4 && db == -1)
                db = 0;

            // Outside the banger row, at most two extra random cracks (1 in 10 per cell) go into
            // this room's side walls.
            int chwalls = 2;
            for (int i = 0; i < i1; i++)
            {
                z_build++;
                if (db == 1 && banger == z_build)
                {
                    o1 = add_obj("wall_crack", new Vector3(second_rand, 0, z_build));
                    l_obst.Add(o1);
                }
                else
                {
                    if (chwalls > 0 && Random.Range(0, 10) == 0)
                    {
                        o1 = add_obj("wall_crack", new Vector3(second_rand, 0, z_build));
                        chwalls--;
                    }
                    else
                        o1 = add_obj("wall", new Vector3(second_rand, 0, z_build));
                }

                if (db == -1 && banger == z_build)
                {
                    o1 = add_obj("wall_crack", new Vector3(first_rand, 0, z_build));
                    l_obst.Add(o1);
                }
                else
                {
                    if (chwalls > 0 && Random.Range(0, 10) == 0)
                    {
                        o1 = add_obj("wall_crack", new Vector3(first_rand, 0, z_build));
                        chwalls--;
                    }
                    else
                        o1 = add_obj("wall", new Vector3(first_rand, 0, z_build));
                }

            }

            // A room with a side exit gets a barrel near one of its inner front or back corners.
            if (db != 0)
            {
                string str2 = "barrel";
                int bonus_rand = Random.Range(0, 3);
                if (bonus_rand == 0)
                {
                    if (db > 0)
                        o1 = add_obj(str2, new Vector3(first_rand + 1, 0, tempZstartforBoss + 1));
                    else
                        o1 = add_obj(str2, new Vector3(second_rand - 1, 0, tempZstartforBoss + 1));
                }
                if (bonus_rand == 1)
                {
                    if (db > 0)
                        o1 = add_obj(str2, new Vector3(second_rand - 1, 0, tempZstartforBoss + 1));
                    else
                        o1 = add_obj(str2, new Vector3(first_rand + 1, 0, tempZstartforBoss + 1));
                }
                if (bonus_rand == 2)
                {
                    if (db > 0)
                        o1 = add_obj(str2, new Vector3(first_rand + 1, 0, z_build - 1));
                    else
                        o1 = add_obj(str2, new Vector3(second_rand - 1, 0, z_build - 1));
                }
            }

            // Cells outside the side walls are filled with holes or walls. Row tempZ+1 is always
            // filled, while rows tempZ and tempZ+2 are filled on coin flips.
            string some_hole = "hole";
            if (Random.Range(0, 2) == 0)
                some_hole = "wall";

            for (int x = -4; x < first_rand; x++)
            {
                o1 = add_obj(some_hole, new Vector3(x, 0, tempZstartforBoss + 1));
            }
            if (Random.Range(0, 2) == 0)
            {
                for (int x = -4; x < first_rand; x++)
                {
                    o1 = add_obj(some_hole, new Vector3(x, 0, tempZstartforBoss));
                }

            }
            // Row tempZ+2 is never filled on the side whose wall holds the crack.
            if (db != -1 && Random.Range(0, 2) == 0)
            {
                for (int x = -4; x < first_rand; x++)
                {
                    o1 = add_obj(some_hole, new Vector3(x, 0, tempZstartforBoss + 2));
                }
            }

            some_hole = "hole";
            if (Random.Range(0, 2) == 0)
                some_hole = "wall";
            for (int x = second_rand + 1; x < 5; x++)
            {
                o1 = add_obj(some_hole, new Vector3(x, 0, tempZstartforBoss + 1));
            }
            if (Random.Range(0, 2) == 0)
            {
                for (int x = second_rand + 1; x < 5; x++)
                {
                    o1 = add_obj(some_hole, new Vector3(x, 0, tempZstartforBoss));
                }

            }
            if (db != 1 && Random.Range(0, 2) == 0)
            {
                for (int x = second_rand + 1; x < 5; x++)
                {
                    o1 = add_obj(some_hole, new Vector3(x, 0, tempZstartforBoss + 2));
                }
            }

            // By default, the hider sits in the inner left front corner of the room.
            Vector3 hider_pos = new Vector3(first_rand + 1, 0, tempZstartforBoss + 1);

            // Without a side exit, the back wall gets a door or door_break at a random interior
            // column, with an autodestroy trigger one row inside. mainPos and doorPos move there
            // so the wall loop below skips that column.
            if (db == 0)
            {
                mainPos = Random.Range(first_rand + 1, second_rand);
                doorPos = mainPos;
                str1 = "door";
                rr = Random.Range(0, 3);
                if (rr == 1)
                    str1 = "door_break";
                o1 = add_obj(str1, new Vector3(mainPos, 0, z_build));
                o1 = add_obj("trigger_autodestroy", new Vector3(mainPos, 0, z_build - 1));
                l_obst.Add(o1);
            }

            bool is_once_blocker = false;
            // The back wall covers the interior columns. When there is a side exit, it has no gap.
            // One door_block may replace a wall, with a 1-in-7 chance per cell until one is
            // placed.
            for (int i = 1; i < (second_rand - first_rand); i++)
            {
                int xpos = first_rand + i;
                if ((!(xpos == doorPos) & !(xpos == mainPos) & (db == 0)) || (db != 0))
                {
                    if (!is_once_blocker && (Random.Range(0, 7) == 0))
                    {
                        o1 = add_obj("door_block", new Vector3(xpos, 0, z_build));
                        is_once_blocker = true;
                    }
                    else
                        o1 = add_obj("wall", new Vector3(xpos, 0, z_build));
                }


            }

            // Rooms spanning more than 5 columns get a partition wall at the middle column, behind
            // the front row or before the back row. The hider moves to the other end. Example: -4
            // and 3 give (-1)/2, which truncates to 0.
            if ((second_rand - first_rand) > 5)
            {
                int r_wall = Random.Range(0, 2) * 2 - 1;
                int wall_pos = (second_rand + first_rand) / 2;
                if (r_wall == -1)
                {
                    LevelObject cc = get_obj(new Vector3(wall_pos, 0, tempZstartforBoss), null, true);
                    if (cc == null || (cc != null && cc.name=="wall" && !cc.life_enable))
                        o1 = add_obj("wall", new Vector3(wall_pos, 0, tempZstartforBoss + 1));

                    hider_pos = new Vector3(first_rand + 1, 0, z_build - 1);
                }
                if (r_wall == 1)
                {
                    LevelObject cc = get_obj(new Vector3(wall_pos, 0, z_build), null, true);
                    if (cc == null || (cc != null && cc.name == "wall" && !cc.life_enable))
                        o1 = add_obj("wall", new Vector3(wall_pos, 0, z_build - 1));

                    hider_pos = new Vector3(first_rand + 1, 0, tempZstartforBoss + 1);
                }

            }


            // One of the four inner corners is chosen. The corner and its four neighbours each
            // have a 1-in-5 chance of an item if empty: grenade, health or shotgun 1 in 20 each,
            // otherwise a box filled with rnd_obj. Half of those boxes go into l_obst.
            Vector3 nPoint = new Vector3(first_rand + 1, 0, tempZstartforBoss + 1);
            int bonus_corner = Random.Range(0, 4);
            if (bonus_corner == 1)
                nPoint = new Vector3(first_rand + 1, 0, z_build - 1);
            if (bonus_corner == 2)
                nPoint = new Vector3(second_rand - 1, 0, tempZstartforBoss + 1);
            if (bonus_corner == 3)
                nPoint = new Vector3(second_rand - 1, 0, z_build - 1);

            // Index 0 is the corner itself, and indexes 1 to 4 step ±1 in z and then ±1 in x.
            for (int i = 0; i < 5; i++)
            {
                if (Random.Range(0, 5) == 0)
                {
                    Vector3 bng = nPoint;
                    if (i == 1)
                        bng = bng + new Vector3(0, 0, 1);
                    if (i == 2)
                        bng = bng + new Vector3(0, 0, -1);
                    if (i == 3)
                        bng = bng + new Vector3(1, 0, 0);
                    if (i == 4)
                        bng = bng + new Vector3(-1, 0, 0);
                    if (get_obj(bng, null, true) == null)
                    {
                        int bonus_roll = Random.Range(0, 20);
                        if (bonus_roll == 0)
                            o1 = add_obj("grenade", bng);
                        if (bonus_roll == 1)
                            o1 = add_obj("health", bng);
                        if (bonus_roll == 2)
                            o1 = add_obj("shotgun_powerUP", bng);
                        if (bonus_roll > 2)
                        {
                            o1 = add_obj("box", bng);
                            if (Random.Range(0, 2) == 0)
                                l_obst.Add(o1);

                            o1.GetComponent<Crate>().content = bonus_box;
                        }

                    }
                }
            }

            // There are six enemy tries at 1 in 4, each on a random empty interior cell. Mops
            // comes from rolls 0 and 3, spider from 1, sucker from 2. Half the time an enemy is
            // tied to a random l_obst entry and is then added to l_obst itself.
            for (int i = 0; i < 6; i++)
            {
                if (Random.Range(0, 4) == 0)
                {
                    Vector3 bng = new Vector3(Random.Range(first_rand + 1, second_rand), 0, Random.Range(tempZstartforBoss + 1, z_build));
                    if (get_obj(bng, null, true) == null)
                    {
                        string sob = "mops";
                        int rbb = Random.Range(0, 4);
                        if (rbb == 1)
                            sob = "spider";
                        if (rbb == 2)
                            sob = "sucker";
                        o1 = add_obj(sob, bng);
                        if (l_obst.Count > 0 & Random.Range(0, 2) == 0)
                        {
                            l_obst = ShuffleGoList(l_obst);
                            o1.GetComponent<Enemy>().show_after.Add(l_obst[0]);
                        }
                        l_obst.Add(o1);

                    }
                }
            }

            // The hider is placed after the walls and partition, so check_hiders can find the
            // enclosing walls.
            if (use_hiders)
            {
                o1 = add_obj("hider", hider_pos);
                check_hiders(o1.GetComponent<hider>());
            }

            // Only a first room without a side exit can start a second room, half the time.
            // Setting is_boss stops a third room, and l_obst starts empty so the new room's
            // enemies tie only to its own objects.
            if (!is_boss && db == 0 && Random.Range(0,2)==0)
            {
                is_boss = true;
                tempZstartforBoss = z_build;
                l_obst = new List<GameObject>();
                build_again = true;
            }
        } while (build_again);
        // After the last room, the cursor moves two rows past the back wall.
        z_build = z_build + 2;
    
    }


    /// <summary>
    /// Moves items out of source one random index at a time into a new list, giving a uniform
    /// random order. source is left empty, so callers must use the returned list. Each call draws
    /// one Random number per item.
    /// </summary>
    public List<GameObject> ShuffleGoList(List<GameObject> source)
    {
        List<GameObject> targetList = new List<GameObject>();
        int count = source.Count;
        for (int t = 0; t < count; t++)
        {
            int k = Random.Range(0, source.Count);
            targetList.Add(source[k]);
            source.RemoveAt(k);
        }
        return targetList;
    }

    /// <summary>
    /// Same draw-and-remove shuffle for strings. The input list is emptied, which is why every
    /// caller reassigns its list to the result.
    /// </summary>
    public List<string> ShuffleStringList(List <string> source)
    {
        List<string> targetList = new List<string>();
        int count = source.Count;
        for (int t = 0; t < count; t++)
        {
            int k = Random.Range(0, source.Count);
            targetList.Add(source[k]);
            source.RemoveAt(k);
        }
        return targetList;
    }
    /// <summary>
    /// Same shuffle for positions, used by build_final to scatter battery and box cells.
    /// </summary>
    public List<Vector3> ShuffleV3List(List<Vector3> source)
    {
        List<Vector3> targetList = new List<Vector3>();
        int count = source.Count;
        for (int t = 0; t < count; t++)
        {
            int k = Random.Range(0, source.Count);
            targetList.Add(source[k]);
            source.RemoveAt(k);
        }
        return targetList;
    }
    /// <summary>
    /// Returns a new instance of the first non-null editor object whose name matches, placed at pos
    /// with no rotation and parented under the level's lvl object. Returns null when no editor
    /// object has that name.
    /// </summary>
    public GameObject add_obj(string name, Vector3 pos)
    {
        foreach (GameObject o in GameController.Editor.objects)
        {
            if (o != null && o.name == name)
            {
                GameObject g = Instantiate(o, pos, Quaternion.identity);
                // Restores the plain name, since Unity's Instantiate adds "(Clone)". Name checks
                // such as "battery", "wall" and "rnd_obj" depend on it.
                g.name = name;
                g.transform.parent = GameController.GAME.level.lvl.transform;
                return g;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the first object in ALL_OBJS, other than exclude, whose x and z lie within 0.2 of
    /// pos. Height is ignored and "bodypart" objects are skipped. When several objects share a
    /// cell, list order decides which one is returned. Returns null if none match.
    /// </summary>
    public LevelObject get_obj(Vector3 pos, LevelObject exclude, bool check_hide)
    {
        foreach (LevelObject o in GameController.GAME.level.ALL_OBJS)
        {
            if (o != exclude)
            {
                if (new Vector2(o.transform.position.x - pos.x, o.transform.position.z - pos.z).magnitude < 0.2f & o.name != "bodypart")
                {
                    // Objects flagged hide_from_get_obj are returned only when check_hide is true.
                    // Unflagged objects are always returned. The builders pass true so that these
                    // objects also count as occupying a cell.
                    if ((check_hide && o.hide_from_get_obj) || !o.hide_from_get_obj)
                    {
                        return o;
                    }

                }
            }           
        }
        return null;
    }

    /// <summary>
    /// Sizes each hider to the room around it. Passing null processes every hider in the scene.
    /// From the hider's cell, the scan walks up to 9 cells in each of the four directions and stops
    /// at the first wall, door_block, door, gate or door_break.
    /// </summary>
    void check_hiders(hider HI)
    {
        float zz = 0.5f;
        hider[] hids = new hider[1];
        // With a given hider, the one-element array holds just that hider, so only it is resized.
        if (HI != null)
        {
            hids[0] = HI;
        }
        else
            hids = FindObjectsOfType(typeof(hider)) as hider[];       
        foreach (hider H in hids)
        {
            float min_x = H.transform.position.x;
            float min_z = H.transform.position.z;
            float max_x = H.transform.position.x;
            float max_z = H.transform.position.z;
            int found_sides = 0;
            // m is the direction: 0 is +x, 1 is +z, 2 is -x, 3 is -z. Step 0 tests the hider's own
            // cell. Each direction records at most one bound, so found_sides counts the closed
            // sides.
            for (int m = 0; m < 4; m++)
            {
                for (int i = 0; i < 10; i++)
                {
                    Vector3 dir = new Vector3();
                    if (m == 0)
                        dir = new Vector3(1, 0, 0);
                    if (m == 1)
                        dir = new Vector3(0, 0, 1);
                    if (m == 2)
                        dir = new Vector3(-1, 0, 0);
                    if (m == 3)
                        dir = new Vector3(0, 0, -1);
                    LevelObject blocker = get_obj(H.transform.position + dir * i, null, false);
                    if (blocker)
                    {
                        if (blocker.name == "wall" || blocker.name == "door_block" || blocker.name == "door" || blocker.name == "gate" || blocker.name == "door_break")
                        {
                            if (m == 0)
                            {
                                max_x = blocker.transform.position.x;
                                found_sides++;
                                break;
                            }
                            if (m == 1)
                            {
                                max_z = blocker.transform.position.z;
                                found_sides++;
                                break;
                            }
                            if (m == 2)
                            {
                                min_x = blocker.transform.position.x;
                                found_sides++;
                                break;
                            }
                            if (m == 3)
                            {
                                min_z = blocker.transform.position.z;
                                found_sides++;
                                break;
                            }
                        }
                    }
                }

            }
            // If any side stays open, the mesh gets a default 2 by 2 scale raised zz above the
            // hider, and no targets.
            if (found_sides != 4)
            {
                H.MESHS.transform.position = H.transform.position + new Vector3(0, zz, 0);
                H.MESHS.transform.localScale = new Vector3(2, 2, 1);
                H.targets = new List<GameObject>();
            }
            else
            {
                // The mesh is centred in the walled rectangle, nudged 0.25 in z, and scaled to its
                // width and depth. Example: walls at x -4 and 0 and at z 10 and 15 give centre
                // (-2, 0.5, 12.75) and scale (4, 5, 1).
                H.MESHS.transform.position = (new Vector3(min_x, zz, min_z) + new Vector3(max_x, zz, max_z)) * 0.5f + new Vector3(0, 0, 0.25f);
                H.MESHS.transform.localScale = new Vector3(max_x - min_x, max_z - min_z, 1);
                H.targets = new List<GameObject>();
                // Targets are the doors, door_breaks, gates and walls with life_enable inside the
                // rectangle, widened by 0.5 so objects on the bounding walls count.
                foreach (LevelObject o in GameController.GAME.level.ALL_OBJS)
                {
                    if (o.name == "door_break" || o.name == "door" || (o.name == "wall"&& o.life_enable) || o.name == "gate")
                    {
                        if (o.transform.position.x > min_x - 0.5f)
                        {
                            if (o.transform.position.z > min_z - 0.5f)
                            {
                                if (o.transform.position.x < max_x + 0.5f)
                                {
                                    if (o.transform.position.z < max_z + 0.5f)
                                    {
                                        H.targets.Add(o.gameObject);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
  
    


}
