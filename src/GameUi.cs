/*
 * Drives the game's menu and HUD screens. It keeps one named screen group active at a time, plus a
 * history of at most ten names, and switches the nui_group children of nui_groups_root through
 * show_group, previous_group and show_cur. Update invokes the active group's update_event each
 * frame, and show_cur fires end_event on the group being left. The start_ and update_ methods fill
 * individual screens from the shared static state in GameController.Player and
 * GameController.GAME, and several write back to that state and save it through
 * GameController.SaveLoad. Awake builds pools of 25 level buttons, 42 calendar cells and 40
 * laboratory figures once, and later methods only move and toggle them, so the fixed loop bounds
 * must stay in step with those pool sizes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Globalization;
using UnityEngine.SceneManagement;

public class GameUi : MonoBehaviour
{

    /// <summary>
    /// Name of the group on screen, matched against nui_group.name in show_cur; it stays empty
    /// until the first show_group call.
    /// </summary>
    public string cur_group = "";
    /// <summary>
    /// The group shown just before cur_group; start_fin_screen and start_select_hero read it to
    /// tell which screen the player came from.
    /// </summary>
    public string last_group = "";
    /// <summary>
    /// Visited group names with the newest last; show_group trims the list to ten entries and
    /// previous_group pops from its end.
    /// </summary>
    public List<string> history = new List<string>() { };
    /// <summary>
    /// Hidden in Start and toggled only through screen_holder_enable.
    /// </summary>
    public GameObject screen_holder;
    /// <summary>
    /// update_hero_lives indexes entries 0 to 2, so at least three images must be assigned.
    /// </summary>
    public UnityEngine.UI.Image[] hero_life;

    //system
    public int confirm;

    /// <summary>
    /// Each direct child must carry a nui_group component; Awake collects them in child order.
    /// </summary>
    public Transform nui_groups_root;
    public List<nui_group> nui_groups = new List<nui_group>() { };
    /// <summary>
    /// Group whose update_event runs every Update; it is null when no group's name matches
    /// cur_group.
    /// </summary>
    public nui_group cur_group_S;

    public Text debug_txt;
    /// <summary>
    /// Seconds left before debug_txt is cleared. Setting a text together with a positive value
    /// shows that message for that long.
    /// </summary>
    public float debug_txt_F = 0.1f;

    /// <summary>
    /// Pending group name and frame countdown set by delay_show_group and consumed in Update.
    /// </summary>
    string delay_show_group_name;
    int delay_show_group_int;

    public PostScreen post;
    /// <summary>
    /// Overlay elements put into their starting state by start_post; glow is also switched on after
    /// a coin purchase.
    /// </summary>
    [System.Serializable]
    public class PostScreen
    {
        public Image black;
        public GameObject parachutist;
        public GameObject wind;
        public GameObject wait;
        public Image glow;

    }


    //pause

    [Header("pause")]
    public Text pause_lvl_txt;


    //cutscene

    [Header("cutscene")]
    public GameObject cutscene_hend;
    public Image cutscene_hend_im;
    /// <summary>
    /// Only the first two images are faded, from clear to black at 0.75 alpha.
    /// </summary>
    public Image[] cinematic_planes;
    /// <summary>
    /// Current alpha of the cinematic planes, between 0 and 0.75.
    /// </summary>
    public float cinematic_planes_float;

    //tutor

    [Header("tutor")]
    public GameObject tutor_move;
    public GameObject tutor_attak;
    /// <summary>
    /// Hidden in Awake together with the two tutorial objects.
    /// </summary>
    public tutor tutor_item;


    //LVL - block



    //levels
    public GameObject LVL_ref;
    public Transform level_UI_root;
    /// <summary>
    /// Grid spacing in local units. With 70, columns sit 70 apart and rows 66.5 apart, because rows
    /// are squeezed by 0.95.
    /// </summary>
    public float level_UI_offset = 70;
    /// <summary>
    /// Mirrors the current levels group's in_developing flag; while it is active, every level
    /// button is non-interactable.
    /// </summary>
    public GameObject in_developing;
    public Text level_lable;
    public Button prev_levels_group;
    public Button next_levels_group;
    [Header("Levels")]
    public List<_level_UI> level_UI = new List<_level_UI>() { };

    /// <summary>
    /// References into one instantiated button. The LVL_ref prefab's children must be ordered
    /// label, block, not_fin, fin (indices 0 to 3).
    /// </summary>
    [System.Serializable]
    public class _level_UI
    {
        public Button BTN;
        public Text lableTXT;
        public GameObject block;
        public GameObject not_fin;
        public GameObject fin;
    }


    //Daily

    [Header("Daily")]

    public Text daily_date;
    public Text next_daily_txt;
    public GameObject cur_daily_priz;
    public GameObject daily_complet;

    //fin_daily
    [Header("fin_daily")]
    public Button fin_daily_take_coins;
    public Button fin_daily_goto_menu;
    public Text fin_daily_complete_txt;

    //Main menu
    [Header("Main menu")]
    public Text coins_count;
    public UnityEngine.UI.Image hero_skin;
    public Text opened_victims;

    /// <summary>
    /// Markers that set_levels_group moves onto the button of the next unplayed level.
    /// </summary>
    public Transform copter_small;
    public Transform finger;

    /// <summary>
    /// Main menu daily button in its open and locked forms; set_main_menu shows one of them
    /// according to Player.daily_open.
    /// </summary>
    public GameObject MM_daily;
    public GameObject MM_daily_close;
    /// <summary>
    /// Animated by main_menu_check_new_daily with a slow sine bob.
    /// </summary>
    public Transform MM_daily_close_top;
    public Transform MM_daily_close_reflect;
    public Text MM_daily_txt;
    public UnityEngine.UI.Image MM_daily_focus;

    //game

    [Header("Game")]
    public Button it_shotgun;
    public Button it_grenade;
    public Button it_jetpack;

    //dead screen
    [Header("dead screen")]
    public GameObject ds_unlock_cp;
    public UnityEngine.UI.Image ds_npc_skin;

    //add coins screen
    [Header("add coins screen")]
    public Text add_coins_count;

    //fin screen
    [Header("fin screen")]
    public Text result_victims;
    public Text result_coins;
    public Text result_victims2;
    public Text result_coins2;
    public Text fin_screen_lvl_name;
    /// <summary>
    /// Checkpoint-unlock offer on the finish screen, used when start_fin_screen settles on case 1.
    /// </summary>
    public GameObject fin_screen_unlockCP;

    /// <summary>
    /// The finish screen shows either the top statistics strip beside an offer or the middle block
    /// alone.
    /// </summary>
    public GameObject FS_statistic_middle;
    public GameObject FS_statistic_top;
    public GameObject FS_get_char;
    public UnityEngine.UI.Image FS_npc;

    public GameObject FS_vic_stat;
    public GameObject FS_coin_stat;
    public Text FS_vic_text;
    public Text FS_coin_text;


    //..................................................................................................

    [System.Serializable]
    public class _other_elements
    {

        [Header("coin screen")]
        public Text coin_screen_coin_count;
        public Button coin_screen_add_coin_btn;



    }
    /// <summary>
    /// Coin screen widgets refreshed by update_coin_screen.
    /// </summary>
    public _other_elements otherEL;



    /// <summary>
    /// cur_shown indexes both GAME.CHARS and Purchaser.products. Each i_ array needs at least three
    /// objects, because repaint_select_hero lights up to three icons per stat.
    /// </summary>
    [System.Serializable]
    public class _select_hero
    {
        /// <summary>
        /// Character currently browsed; it wraps between 0 and CHARS.Length - 1 in
        /// select_hero_change.
        /// </summary>
        public int cur_shown;
        public UnityEngine.UI.Image HERO;

        public Text name;
        public Text daily;
        public Text in_coin_cost;
        public Text in_money_cost;
        public Text coin_you_have;
        public GameObject purchased;
        public GameObject not_purchased;
        public GameObject[] i_life;
        public GameObject[] i_gun;
        public GameObject[] i_grenade;
        public GameObject[] i_jet;
        public GameObject power_up;
    }

    [System.Serializable]
    public class _game_level
    {
        public GameObject D_pad;
        public GameObject swiper;
        public ScrollRect swiper_scrool_rect;
    }

    [System.Serializable]
    public class _controls
    {
        public UnityEngine.UI.Button swiper;
        public UnityEngine.UI.Button Dpad;
        public RectTransform flip_c;

        public GameObject lock_orientation;
        public GameObject unlock_orientation;
        public Image lock_btn;
        public Color lock_color;
        public Color unlock_color;
    }

    /// <summary>
    /// DAYS holds 42 cells, six weeks of seven columns starting on Monday; cur_date is the first
    /// day of the displayed month.
    /// </summary>
    [System.Serializable]
    public class _daily_cal
    {
        public GameObject day;
        public Transform root;
        public List<GameObject> DAYS;
        /// <summary>
        /// Kept on the first of the month so that AddMonths in change_daily_cal never clips the
        /// day.
        /// </summary>
        public DateTime cur_date;
        public Text Month_year;
        public Button nextM;
        public Button prevM;
        public GameObject cur_daily_im;
    }

    [System.Serializable]
    public class _checkpoint_screen
    {
        public Button ad;
        public Button coin;
        public Text cost;
    }

    [System.Serializable]
    public class _sets_screen
    {
        public GameObject unlock_checkpoints;
        public GameObject restore_purchases;
        public GameObject music_on;
        public GameObject music_off;
        public GameObject sound_on;
        public GameObject sound_off;

    }

    [System.Serializable]
    public class _unlock_CP_screen
    {
        public GameObject restore;
        public Text cost_text;
    }

    /// <summary>
    /// Anchors that update_screen_control_pos swaps between when the controls are flipped.
    /// </summary>
    [System.Serializable]
    public class _screen_control
    {
        public Transform left;
        public Transform Right;
        public Transform[] it;
        public Transform Dpad;

    }

    /// <summary>
    /// The 40 pooled figures in victims are placed in the box x -105..105, y -50..65 under
    /// victims_root; timer drives the intro flip of root.
    /// </summary>
    [System.Serializable]
    public class _LABscreen
    {
        public GameObject victim_source;
        public GameObject screen_LVLblock;
        public GameObject screen_no_targets;
        public Transform victims_root;
        public Text lvl_block_lable;
        public Text lvl_block_count;
        public Transform lvl_block_bar;
        public List<GameObject> victims = new List<GameObject>() { };
        public float timer;
        public Transform root;
    }

    public _select_hero NUI_select_hero;
    public _game_level game_level;
    public _controls controls;
    public _daily_cal daily_cal;
    public _checkpoint_screen checkpoint_screen;
    public _sets_screen sets_screen;
    public _unlock_CP_screen unlock_CP_screen;
    public _screen_control screen_control;
    public _LABscreen LABscreen;


    //.....................................................................................................
    public void start_cinematic_planes()
    {
        // Resetting the alpha to 0 makes the next update_cinematic_planes calls fade in from
        // clear.
        cinematic_planes_float = 0;
        for (int n = 0; n < 2; n++)
        {
            cinematic_planes[n].color = new Color(0, 0, 0, 0);
        }
    }

    public void update_cinematic_planes()
    {
        if (cinematic_planes_float < .75f)
        {
            // Alpha rises by 4 per second up to 0.75, taking about 0.19 s; at 60 fps that is about
            // 0.067 per frame, or roughly 12 frames. Once the cap is reached, the images are no
            // longer written.
            cinematic_planes_float = Mathf.Clamp(cinematic_planes_float + Time.deltaTime * 4, 0, .75f);
            for (int n = 0; n < 2; n++)
            {
                cinematic_planes[n].color = new Color(0, 0, 0, cinematic_planes_float);
            }
        }
    }
    // ----------------------------------

    public void start_pause()
    {

        // Pause opens only when no game event is queued; otherwise the call does nothing.
        if (GameController.Events.EventQueue.Count == 0)
        {
            show_group("pause");
            // The level name is uppercased with underscores turned into spaces, so "red_roof"
            // shows as "RED ROOF".
            pause_lvl_txt.text = GameController.GAME.level.name.ToUpper().Replace("_", " ");

        }

    }

   
    //......................
    public void start_fin_screen()
    {
        fin_screen_lvl_name.text = GameController.GAME.level.name.ToUpper().Replace("_", " ") + " COMPLETE!";
        // Offer kind for the finish screen: 2 offers a locked character, 1 offers unlocking
        // checkpoints, and 0 shows plain statistics. The stages below can raise it and can later
        // drop 2 to 1 or 1 to 0.
        int get_char = 0;

        if (GameController.Player.cur_level > 3)
        {
            // From level 4 on, a character is offered unless the player arrives from hero select
            // while still at level 4. With checkpoints already unlocked, the offer appears only on
            // even LevelNumber. The | is a non-short-circuit OR with the same truth value as ||.
            if (GameController.Interface.last_group != "select_hero" | GameController.Player.cur_level > 4)
            {
                if (GameController.Player.unlock_checkpoints)
                {
                   if(GameController.GAME.level.LevelNumber % 2 == 0) {  get_char = 2;}
                }
                if (!GameController.Player.unlock_checkpoints) { get_char = 2; }
            }
        }

        if (GameController.Player.cur_level > 4)
        {
            // From level 5 on, these overrides turn the offer into the checkpoint one. The check
            // reads last_group both through GameController.Interface and through this instance.
            if (GameController.Interface.last_group == "select_hero" | last_group == "purchase_noADS") { get_char = 1; }//если перешли сюда с выбора героя значит мы уже потратили это предложение.
            if(GameController.AdMob.show_culldown == 2) { if (!GameController.Player.unlock_checkpoints) { get_char = 1; } }//если уровень закончился после показа рекламы, предлагаем покупку

        }






        // Trace: cur_level 4, last_group "pause" and checkpoints locked give 2 at the first stage,
        // and the level-above-4 stage is skipped, so a character is offered.
        if (get_char == 2) //addChar
        {
            List<GameController._chars> closed_char = new List<GameController._chars> { };

            foreach (GameController._chars CH in GameController.GAME.CHARS)
            {
                if (!CH.opened)
                {
                    closed_char.Add(CH);
                }
            }

            if (closed_char.Count > 0)
            {
                // After shuffling, element 0 is a random locked character.
                closed_char = GameController.GAME.ShuffleCharList(closed_char);

                FS_npc.material.mainTexture = closed_char[0].skin.mainTexture;

                FS_get_char.active = true;
                fin_screen_unlockCP.active = false;
                FS_statistic_top.active = true;
                FS_statistic_middle.active = false;
                update_top_stat();

                // Random.Range with int arguments excludes the upper bound, so id is 0 to 8, and
                // each value picks one of nine fixed texture offsets.
                int id = UnityEngine.Random.Range(0, 9);
                if (id == 0) { FS_npc.material.SetTextureOffset("_MainTex", new Vector2(0, 0)); }
                if (id == 1) { FS_npc.material.SetTextureOffset("_MainTex", new Vector2(0.25f, 0)); }
                if (id == 2) { FS_npc.material.SetTextureOffset("_MainTex", new Vector2(0.5f, 0f)); }
                if (id == 3) { FS_npc.material.SetTextureOffset("_MainTex", new Vector2(.75f, 0f)); }
                if (id == 4) { FS_npc.material.SetTextureOffset("_MainTex", new Vector2(0f, .5f)); }
                if (id == 5) { FS_npc.material.SetTextureOffset("_MainTex", new Vector2(0.5f, .5f)); }
                if (id == 6) { FS_npc.material.SetTextureOffset("_MainTex", new Vector2(0, .75f)); }
                if (id == 7) { FS_npc.material.SetTextureOffset("_MainTex", new Vector2(.25f, .75f)); }
                if (id == 8) { FS_npc.material.SetTextureOffset("_MainTex", new Vector2(.5f, .75f)); }

                // Stores the chosen character's index in FS_npc.name as text;
                // open_shop_from_fin_screen parses it back, so nothing else may rename that
                // object.
                for (int N = 0; N < GameController.GAME.CHARS.Length; N++)
                {
                    if (GameController.GAME.CHARS[N] == closed_char[0])
                    {
                        FS_npc.name = N.ToString();
                        break;
                    }
                }
            }
            else
            {
                // With every character already opened, the character offer falls back to the
                // checkpoint offer.
                get_char = 1;
            }
        }

        if (get_char == 1)
        {
            // The checkpoint offer is pointless once checkpoints are unlocked, so the case drops
            // to plain statistics.
            if (GameController.Player.unlock_checkpoints)
            {
                get_char = 0;
            }
            else
            {
                fin_screen_unlockCP.active = true;
                FS_statistic_top.active = true;
                FS_statistic_middle.active = false;
                FS_get_char.active = false;
                update_top_stat();
            }
        }

        if (get_char == 0)
        {
            fin_screen_unlockCP.active = false;
            FS_statistic_top.active = false;
            FS_get_char.active = false;
        }

        // Coming back from the purchase or hero screens reruns this method, and skipping the sound
        // there keeps it from replaying.
        if (last_group != "purchase_noADS" && last_group != "select_hero") { GameController.GAME.play_sound("fin_lvl"); }

    }

    /// <summary>
    /// Copies the visibility and text that update_level_statistic gave the result_ fields, so that
    /// method must run first. If both stats are hidden, the whole top strip is hidden too.
    /// </summary>
    void update_top_stat()
    {
        FS_vic_stat.active = result_victims.transform.parent.gameObject.active;
        FS_coin_stat.active = result_coins.transform.parent.gameObject.active;
        FS_vic_text.text = result_victims.text;
        FS_coin_text.text = result_coins.text;

        if (!FS_vic_stat.active && !FS_coin_stat.active)
        {
            FS_statistic_top.active = false;
        }
    }

    public void open_shop_from_fin_screen()
    {
        // cur_shown is set after the group switch, so the character from the finish screen is
        // painted even if showing the group reset the selection. int.Parse fails if FS_npc.name is
        // not a number.
        GameController.Interface.show_group("select_hero");
        NUI_select_hero.cur_shown = int.Parse(FS_npc.name);
        repaint_select_hero();
    }
    //......................
    public void start_dead_screen()
    {

        // The checkpoint unlock prompt on the death screen appears only while checkpoints are
        // locked.
        if (GameController.Player.unlock_checkpoints)
        {
            ds_unlock_cp.active = false;
        }
        else
        {
            ds_unlock_cp.active = true;
        }

        // Shows the current hero's skin texture; cur_hero must be a valid index into CHARS.
        ds_npc_skin.material.mainTexture = GameController.GAME.CHARS[GameController.Player.cur_hero].skin.mainTexture;

    }

    //LVL - blocked..-------------------------------------------------
    public void load_laboratory()
    {

        // Creates the 40 figures once; start_laboratory and update_laboratory only reuse them.
        for (int N = 0; N < 40; N++)
        {

            GameObject GO_temp = Instantiate(LABscreen.victim_source, new Vector3(), Quaternion.identity);
            GO_temp.transform.parent = LABscreen.victims_root;
            // Random.Range(0, 2) gives 0 or 1, so the x scale is -1 or 1, mirroring about half the
            // figures.
            GO_temp.transform.localScale = new Vector3(UnityEngine.Random.Range(0, 2) * 2 - 1, 1, 1);
            GO_temp.transform.localEulerAngles = new Vector3();
            GO_temp.transform.localPosition = new Vector3(UnityEngine.Random.Range(-105f, 105f), UnityEngine.Random.Range(-50f, 65f), 0);
            // z follows height at 0.01 per unit, so y = 60 gives z = 0.6; update_laboratory keeps
            // the same rule after moving figures.
            GO_temp.transform.localPosition = GO_temp.transform.localPosition + new Vector3(0, 0, GO_temp.transform.localPosition.y * .01f);
            LABscreen.victims.Add(GO_temp);
        }
    }


    public void click_sound()
    {
        GameController.GAME.play_sound("click", true, true);
    }
    public void start_laboratory()
    {
        // A zero timer restarts the intro sequence run by update_laboratory.
        LABscreen.timer = 0f;//запуск анимации стартового экрана


        // Assumes at least 40 pooled figures, which load_laboratory provides.
        for (int N = 0; N < 40; N++)//маскируем всех жертв
        {
            LABscreen.victims[N].active = false;
        }
        // One figure per saved victim, capped at the pool size: 57 saved shows 40.
        int shown_count = GameController.Player.saved_npc_count;
        if (shown_count > LABscreen.victims.Count)
        {
            shown_count = LABscreen.victims.Count;//итоговое количество жертв.
        }
        for (int N = 0; N < shown_count; N++)
        {
            LABscreen.victims[N].active = true;
            LABscreen.victims[N].transform.localPosition = new Vector3(UnityEngine.Random.Range(-105f, 105f), UnityEngine.Random.Range(-50f, 65f), 0);

            LABscreen.victims[N].transform.localPosition = LABscreen.victims[N].transform.localPosition + new Vector3(0, 0, LABscreen.victims[N].transform.localPosition.y * .01f);
        }

        LABscreen.screen_no_targets.active = true;
        LABscreen.screen_LVLblock.active = false;

        // Scans the 25 slots of the current group and reports only the first level whose victim
        // threshold exceeds the saved count. A threshold of 0 never matches a non-negative count.
        for (int N = 0; N < 25; N++)//запускаем отображение блоков
        {
            if (GameController.GAME.levels_group[GameController.Player.cur_levels_group].victim_block[N] > GameController.Player.saved_npc_count)
            {
                LABscreen.screen_no_targets.active = false;
                LABscreen.screen_LVLblock.active = true;
                LABscreen.lvl_block_count.text = GameController.Player.saved_npc_count.ToString() + "/" + GameController.GAME.levels_group[GameController.Player.cur_levels_group].victim_block[N].ToString();
                LABscreen.lvl_block_lable.text = GameController.GAME.levels_group[GameController.Player.cur_levels_group].levels[N].Replace("_", " ") + " BLOCKED";
                // Example: 12 saved against a threshold of 30 gives text "12/30", progress 0.4 and
                // a bar x scale of 0.6, so the bar shrinks as the player nears the goal.
                float progress = (float)GameController.Player.saved_npc_count / (float)GameController.GAME.levels_group[GameController.Player.cur_levels_group].victim_block[N];
                LABscreen.lvl_block_bar.localScale = new Vector3(1 - progress, 1, 1);

                break;//показываем блок первому найденному)))
            }
        }
    }

    public void close_laboratory()
    {


        // Clears every particle system in GAME.effects so that none keep playing after the screen
        // closes.
        foreach (ParticleSystem S in GameController.GAME.effects)
        {
            S.Clear();
        }

    }

    public void update_laboratory()
    {
        // Timeline: 0 to 4 s waits; 4 to 5 flips root edge-on and back when a block panel is
        // shown; at 5 or later the intro is over.
        float max_time = 4f;

        //........ // ожидание-разгон-торможение
        if (LABscreen.timer < max_time + 1f)
        {
            LABscreen.timer += Time.deltaTime;
            if (LABscreen.timer > max_time)
            {
                // Without a block panel the intro jumps straight to its end. The check on timer <
                // 4.5 stops this jump once the panel has been swapped away halfway through the
                // flip.
                if (!LABscreen.screen_LVLblock.active && LABscreen.timer < max_time + .5f)//после окончания экрана ожидания
                {
                    LABscreen.timer = max_time + 1f;//на случай если не надо показывать экран с информацией о блокировке
                }
                else
                {
                    // |cos((t - 4) * 180°)| scales y from 1 at t = 4 to 0 at 4.5 and back to 1 at
                    // 5. The panels are swapped while root is edge-on, so the change is hidden.
                    LABscreen.root.localScale = new Vector3(1, Mathf.Abs(Mathf.Cos((LABscreen.timer - max_time) * 180f * Mathf.Deg2Rad)), 1);
                    if (LABscreen.timer > max_time + .5f)
                    {
                        if (LABscreen.screen_LVLblock.active)
                        {
                            GameController.GAME.play_sound("click", true, true);
                            LABscreen.screen_LVLblock.active = false;
                            LABscreen.screen_no_targets.active = true;
                        }
                    }
                    // A second increment in this branch runs the flip at double speed: the one
                    // timer second takes about half a real second.
                    LABscreen.timer += Time.deltaTime;
                }
            }
        }


        // Same cap as start_laboratory, so only the visible figures take part in the pushing.
        int shown_count = GameController.Player.saved_npc_count;
        if (shown_count > LABscreen.victims.Count)
        {
            shown_count = LABscreen.victims.Count;//итоговое количество жертв.
        }

        //.....расталкивание
        for (int N = 0; N < shown_count; N++)
        {
            // Pairs closer than 40 units are pushed apart along their separation at (40 -
            // distance) units per second each; every pair is visited twice per frame, once from
            // each side. Coincident figures get a zero direction and stay together.
            for (int N_other = 0; N_other < shown_count; N_other++)
            {
                if (N_other != N)
                {
                    Vector3 dist = LABscreen.victims[N].transform.localPosition - LABscreen.victims[N_other].transform.localPosition;
                    float dist_mag = dist.magnitude;
                    dist = dist.normalized;
                    if (dist_mag < 40)
                    {
                        LABscreen.victims[N].transform.localPosition = LABscreen.victims[N].transform.localPosition + dist * (40 - dist_mag) * Time.deltaTime;
                        LABscreen.victims[N_other].transform.localPosition = LABscreen.victims[N_other].transform.localPosition - dist * (40 - dist_mag) * Time.deltaTime;
                    }
                }
            }

            // Keeps figures inside the spawn box and reapplies the z = y * 0.01 depth rule after
            // the push.
            float posx = Mathf.Clamp(LABscreen.victims[N].transform.localPosition.x, -105, 105);
            float posY = Mathf.Clamp(LABscreen.victims[N].transform.localPosition.y, -50, 65);
            LABscreen.victims[N].transform.localPosition = new Vector3(posx, posY, posY * .01f);//валим на случай если оно как то отошло за границы
        }

    }

    //--------------------------------------
    public void print_version(Text T)
    {
        // Unity's object-to-bool check skips a missing or destroyed Text.
        if (T)
        {
            T.text = "V " + GameController.Player.version;
        }
    }

    public void start_unlock_CP_screen()
    {
        // The price is shown only when the store reported a non-empty cost for product 0;
        // otherwise the text keeps its previous content.
        if (GameController.Purchaser.products[0].cost != "")
        {
            unlock_CP_screen.cost_text.text = GameController.Purchaser.products[0].cost;
        }

        unlock_CP_screen.restore.active = false;
    }

    public void flip_screen_control_pos()
    {
        // Toggles the flip setting, lets the hero refresh its indicators when one exists, and
        // saves the setting.
        if (GameController.Player.flip_control) { GameController.Player.flip_control = false; } else { GameController.Player.flip_control = true; }

        if (GameController.GAME.level.heroS)
        {
            GameController.GAME.level.heroS.update_indicators();
        }

        GameController.SaveLoad.save_sets();
    }

    public void update_screen_control_pos()
    {
        // Lays out the active item buttons in a row 75 units apart under one anchor and puts the
        // Dpad under the other. Unflipped, three active items sit at x 0, 75, 150 under left and
        // the Dpad at (-75, 75) under Right. Flipped, the anchors swap and the spacing turns
        // negative: items at 0, -75, -150 under Right and the Dpad at (75, 75) under left.
        float distance = 75;
         Transform _left = screen_control.left;
         Transform _right = screen_control.Right;
        if (GameController.Player.flip_control) { distance = -distance;
            _right = screen_control.left;
            _left = screen_control.Right;
        }


        float item_x = 0;
        foreach (Transform T in screen_control.it)
        {
            // Inactive items keep their previous parent and position, and they take no slot in the
            // row.
            if (T.gameObject.activeSelf)
            {
                T.parent = _left;
                T.localPosition = new Vector3(item_x, 0, 0);
                item_x = item_x + distance;
            }
        }
        screen_control.Dpad.parent = _right;
        screen_control.Dpad.localPosition = new Vector3(-distance, Mathf.Abs(distance), 0);

    }

    //................................
    public void start_sets_screen()
    {
        // The checkpoint unlock button appears only while checkpoints are locked;
        // restore_purchases is hidden in both branches.
        if (!GameController.Player.unlock_checkpoints)
        {
            sets_screen.restore_purchases.active = false;
            sets_screen.unlock_checkpoints.active = true;

        }
        else
        {
            sets_screen.unlock_checkpoints.active = false;
            sets_screen.restore_purchases.active = false;
        }

        // Each setting has two objects, and exactly one of each pair is shown.
        if (GameController.Player.enable_sound)
        {
            sets_screen.sound_off.active = false;
            sets_screen.sound_on.active = true;
        }
        else
        {
            sets_screen.sound_off.active = true;
            sets_screen.sound_on.active = false;
        }

        if (GameController.Player.enable_music)
        {
            sets_screen.music_off.active = false;
            sets_screen.music_on.active = true;
        }
        else
        {
            sets_screen.music_off.active = true;
            sets_screen.music_on.active = false;
        }

    }
    public void switch_sound()
    {
        if (GameController.Player.enable_sound) { GameController.Player.enable_sound = false; }
        else { GameController.Player.enable_sound = true; }
        // Repaints the settings screen before saving so the icons match the new flag at once.
        start_sets_screen();
        GameController.SaveLoad.save_sets();
    }
    public void switch_music()
    {
        if (GameController.Player.enable_music) { GameController.Player.enable_music = false; }
        else { GameController.Player.enable_music = true; }
        start_sets_screen();
        GameController.SaveLoad.save_sets();
    }

    //-----------------------------------
    public void start_add_coins_screen()
    {
        add_coins_count.text = GameController.Player.ad_rewarded_cost.ToString();
    }

    public void print_daily_reward(Text T)
    {
        T.text = GameController.Player.fin_daily_cost.ToString();
    }

    //...................................
    public void start_checkpoint_screen()
    {
        // The cost sits inside a rich-text size tag, so this Text component needs rich text
        // enabled.
        checkpoint_screen.cost.text = "OR PAY        <SIZE=35>" + GameController.Player.checkpoint_cost.ToString() + "</SIZE>";
        if (GameController.Uads.adv_ready())
        {
            checkpoint_screen.ad.interactable = true;
        }
        else
        {
            checkpoint_screen.ad.interactable = false;
        }
        // The coin option is enabled only when the amount returned by GameController.decod for the
        // player's coins covers checkpoint_cost.
        if (GameController.decod(GameController.Player.coins) >= GameController.Player.checkpoint_cost)
        {
            checkpoint_screen.coin.interactable = true;
        }
        else
        {
            checkpoint_screen.coin.interactable = false;
        }
    }

    public void update_checkpoint_screen()
    {
        // Ad readiness can change while the screen is open, so it is polled again each frame; the
        // coin button is not.
        if (GameController.Uads.adv_ready())
        {
            checkpoint_screen.ad.interactable = true;
        }
        else
        {
            checkpoint_screen.ad.interactable = false;
        }
    }

    //..................................
    public void start_controls()
    {

        // The button for the mode already in use is disabled: with the Dpad enabled, only the
        // swiper choice stays clickable, and the reverse holds too.
        if (GameController.Player.enable_dpad)
        {
            controls.swiper.interactable = true;
            controls.Dpad.interactable = false;
        }
        else
        {
            controls.swiper.interactable = false;
            controls.Dpad.interactable = true;
        }

        // hold_orientation 0 shows the unlocked state; any other value shows locked.
        if (GameController.Player.hold_orientation == 0)
        {
            controls.lock_orientation.active = false;
            controls.unlock_orientation.active = true;
            controls.lock_btn.color = controls.unlock_color;
        }
        else
        {
            controls.lock_orientation.active = true;
            controls.unlock_orientation.active = false;
            controls.lock_btn.color = controls.lock_color;
        }
        if (GameController.Player.flip_control)
        {
            // Mirrors the flip icon to match the flip_control setting.
            controls.flip_c.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            controls.flip_c.localScale = new Vector3(1, 1, 1);
        }


    }
    //...............................

    public void report_coins_stat()
    {
        // Stores only the coin results for the first slot in any group named after the current
        // level, then returns. It neither touches victims or progress nor saves.
        foreach (GameController._levels_group LG in GameController.GAME.levels_group)//проверка фиксации результатов
        {
            for (int N = 0; N < 25; N++)
            {
                if (LG.levels[N] == GameController.GAME.level.name)//на случай если у игрока устаревшая версия данных про результаты прохождения
                {
                    LG.coin_opened[N] = GameController.Player.saved_lvl_coins;
                    LG.coin_max[N] = GameController.Player.total_lvl_coins;
                    return;
                }
            }
        }
    }


    /// <summary>
    /// Writes coin and victim results for the finished level and advances cur_level when it was the
    /// next one in order. It saves progress whether or not the level was found.
    /// </summary>
    public void report_level_stat()
    {

        bool found = false;
        int N_level = 0;
        foreach (GameController._levels_group LG in GameController.GAME.levels_group)//проверка фиксации результатов
        {
            for (int N = 0; N < 25; N++)
            {
                // Counting happens before the name check, so the matched slot is included. A level
                // in slot 2 of group 1, after a full group 0 of 25, gives N_level 28.
                if (LG.levels[N] != "") { N_level++; }
                if (LG.levels[N] == GameController.GAME.level.name)//на случай если у игрока устаревшая версия данных про результаты прохождения
                {
                    LG.coin_max[N] = GameController.Player.total_lvl_coins;
                    LG.victim_max[N] = GameController.Player.total_lvl_victims;

                    LG.coin_opened[N] = GameController.Player.saved_lvl_coins;
                    LG.victim_opened[N] = GameController.Player.saved_lvl_victims;
                    found = true;
                    break;
                }
            }
            if (found) { break; }

        }

        // N_level counts the non-empty slots of all groups up to the finished level, giving its
        // 1-based position across groups, as set_levels_group numbers the buttons. Progress
        // advances only when that equals cur_level, which means replaying an earlier level does
        // not unlock anything.
        if (found && N_level == GameController.Player.cur_level)
        {

            GameController.ANAL.fin_level(GameController.GAME.level.name, GameController.Player.total_lvl_coins, GameController.Player.saved_lvl_coins, GameController.Player.total_lvl_victims, GameController.Player.saved_lvl_victims);
            GameController.Player.cur_level++;
        }
        GameController.SaveLoad.save_progress();

    }

    //........................................
    public void build_level_UI()
    {

        // Builds a 5 by 5 grid row by row from the top (Ny 2 down to -2) and left to right (Nx -2
        // to 2). Index 0 is top-left and 24 is bottom-right, matching slot order in a levels
        // group.
        int index = 0;
        for (int Ny = 2; Ny > -3; Ny--)
        {
            for (int Nx = -2; Nx < 3; Nx++)
            {
                _level_UI LVL_temp = new _level_UI();

                LVL_temp.BTN = Instantiate(LVL_ref, level_UI_root.position, Quaternion.Euler(-90, 0, 0)).GetComponent<Button>();
                LVL_temp.BTN.name = "LVL_" + index.ToString();
                LVL_temp.BTN.transform.parent = level_UI_root;
                LVL_temp.BTN.transform.localEulerAngles = new Vector3();
                // The offset is added to the position the clone had after parenting; it is (Nx, Ny
                // * 0.95) times level_UI_offset.
                LVL_temp.BTN.transform.localPosition += new Vector3(Nx, Ny * .95f, 0) * level_UI_offset;
                LVL_temp.BTN.transform.localScale = LVL_ref.transform.localScale;
                LVL_temp.block = LVL_temp.BTN.transform.GetChild(1).gameObject;
                LVL_temp.lableTXT = LVL_temp.BTN.transform.GetChild(0).GetComponent<Text>();

                LVL_temp.not_fin = LVL_temp.BTN.transform.GetChild(2).gameObject;
                LVL_temp.fin = LVL_temp.BTN.transform.GetChild(3).gameObject;
                // The two not_fin icons take the button's image colour multiplied by its normal
                // tint, so they blend with the button.
                LVL_temp.not_fin.transform.GetChild(0).GetComponent<Image>().color = LVL_temp.BTN.GetComponent<Image>().color * LVL_temp.BTN.colors.normalColor;
                LVL_temp.not_fin.transform.GetChild(1).GetComponent<Image>().color = LVL_temp.BTN.GetComponent<Image>().color * LVL_temp.BTN.colors.normalColor;

                level_UI.Add(LVL_temp);
                index++;
            }
        }
    }

    //Cal-------------------------------

    public void cal_check_new_daily()
    {
        // On the first call after the system date changes, today and CurDate move to the new day
        // and the calendar is rebuilt.
        if (GameController.Player.today.Date != System.DateTime.Now.Date)
        {
            GameController.Player.today = System.DateTime.Now.Date;
            GameController.Player.CurDate = GameController.Player.today.Date;
            clear_daily_cal();
            start_daily_cal();

        }
    }

    public void start_daily_cal()
    {
        // Builds "month/01/year" and parses it with the invariant culture, which reads
        // month/day/year, so month 3 gives the first of March.
        daily_cal.cur_date = Convert.ToDateTime(GameController.Player.CurDate.Month + "/" + "01" + "/" + GameController.Player.CurDate.Year, CultureInfo.InvariantCulture);//месяц день год
        build_daily_cal();//сколько дней в месяце и календарный день первого дня
    }

    public void change_daily_cal(int to_month)
    {

        // to_month is normally -1 or 1; since cur_date is the first of a month, AddMonths lands on
        // the first of the target month.
        daily_cal.cur_date = daily_cal.cur_date.AddMonths(to_month);
        GameController.GAME.play_sound("click", false, true);
        clear_daily_cal();
        build_daily_cal();
    }

    public void load_daily_cal()
    {

        // Creates the 42 cells once in a 7-column by 6-row grid, 50 units apart, with x from -150
        // to 150 and y from 80 down to -170. build_daily_cal later relabels, hides and wires them.
        int Nx = 0;
        int Ny = 0;
        //расставляем по порядку относительно первого дня вседни
        for (int Na = 0; Na < 42; Na++)
        {
            GameObject BTN = Instantiate(daily_cal.day, daily_cal.root.position, Quaternion.identity);
            BTN.transform.parent = daily_cal.root;
            BTN.transform.localScale = daily_cal.day.transform.localScale;
            BTN.transform.localEulerAngles = new Vector3();
            BTN.transform.localPosition = new Vector3(Nx * 50 - 150, Ny * 50 + 80, 1);
            BTN.transform.GetChild(0).GetComponent<Text>().text = Na.ToString();
            // Columns 5 and 6 are darkened to 80% at full alpha; with the Monday-first layout of
            // build_daily_cal these are Saturday and Sunday.
            if (Nx > 4)
            {
                Color temp = BTN.GetComponent<Image>().color * .8f;
                BTN.GetComponent<Image>().color = new Color(temp.r, temp.g, temp.b, 1);
            }

            daily_cal.DAYS.Add(BTN);

            Nx++;
            if (Nx > 6)
            {
                Nx = 0;
                Ny--;
            }

        }
    }
    public void build_daily_cal()
    {
        daily_cal.cur_daily_im.active = false;
        daily_cal.prevM.interactable = true;
        daily_cal.nextM.interactable = true;
        //не ниже первого дня
        if ((GameController.Player.FirstDailyDate.Year * 12) + GameController.Player.FirstDailyDate.Month >= (daily_cal.cur_date.Year * 12) + daily_cal.cur_date.Month)
        {
            daily_cal.prevM.interactable = false;
        }
        //не больше чем текущий день
        if ((GameController.Player.CurDate.Year * 12) + GameController.Player.CurDate.Month <= (daily_cal.cur_date.Year * 12) + daily_cal.cur_date.Month)
        {
            daily_cal.nextM.interactable = false;
        }

        // Label is the month abbreviation plus an apostrophe and the last two digits of the
        // four-digit year.
        daily_cal.Month_year.text = int_to_months_str(daily_cal.cur_date.Month) + " '" + daily_cal.cur_date.Year.ToString().Substring(2, 2);//обновляем текст на экране
        int days_in_month;
        days_in_month = System.DateTime.DaysInMonth(daily_cal.cur_date.Year, daily_cal.cur_date.Month);//сколько суток в месяце
        int first_weekday;
        // Converts DayOfWeek to a Monday-first column: Monday is 0 and Sunday (0) wraps to 6.
        first_weekday = (int)daily_cal.cur_date.DayOfWeek - 1;//с какого дня недели начинается месяц
        if (first_weekday < 0) { first_weekday += 7; }

        int day;
        day = 0;
        //.....раздаём актуальные значения, скрываем ненужные кнопки для текущего месяца.
        for (int Na = 0; Na < 42; Na++)
        {
            // Children 1 and 2 are the completed and today-unplayed badges; they are cleared on
            // every cell before being set again below.
            daily_cal.DAYS[Na].transform.GetChild(1).gameObject.active = false;
            daily_cal.DAYS[Na].transform.GetChild(2).gameObject.active = false;

            // Example: a 30-day month starting on Wednesday has first_weekday 2, so cells 2 to 31
            // show days 1 to 30 and the rest are hidden.
            if (Na >= first_weekday & Na < first_weekday + days_in_month)
            {
                daily_cal.DAYS[Na].active = true;
                day++;
                daily_cal.DAYS[Na].transform.GetChild(0).GetComponent<Text>().text = (day).ToString();
                DateTime cell_date;
                cell_date = Convert.ToDateTime(daily_cal.cur_date.Month + "/" + day.ToString() + "/" + daily_cal.cur_date.Year, CultureInfo.InvariantCulture);

                Button BTN_temp;
                BTN_temp = daily_cal.DAYS[Na].GetComponent<Button>();
                // Days after CurDate or before FirstDailyDate stay visible but cannot be clicked.
                if (cell_date > GameController.Player.CurDate | cell_date < GameController.Player.FirstDailyDate)
                {
                    BTN_temp.interactable = false;
                }
                else
                {
                    BTN_temp.interactable = true;
                    // Rebuilding would otherwise stack listeners from earlier months on the same
                    // cell.
                    BTN_temp.onClick.RemoveAllListeners();

                    // day is declared outside the loop, so the lambda captures this per-iteration
                    // copy; otherwise every cell would see the final day.
                    int clicked_day = day;
                    BTN_temp.onClick.AddListener(() => set_cur_date_cal(clicked_day));
                    BTN_temp.onClick.AddListener(() => GameController.GAME.load_level("daily"));

                    // Moves the single marker onto the CurDate cell; if that day is not in the
                    // displayed month, the marker stays hidden.
                    if (cell_date.Date == GameController.Player.CurDate.Date)
                    {
                        daily_cal.cur_daily_im.active = true;
                        daily_cal.cur_daily_im.transform.position = daily_cal.DAYS[Na].transform.position;
                    }
                    // A stored PlayerPrefs key named by the date's ToString() marks the day as
                    // complete. set_daily_btn and start_fin_daily_screen check the same key
                    // format.
                    if (PlayerPrefs.HasKey(cell_date.Date.ToString())) { daily_cal.DAYS[Na].transform.GetChild(1).gameObject.active = true; }
                    else if (cell_date.Date == GameController.Player.CurDate.Date) { daily_cal.DAYS[Na].transform.GetChild(2).gameObject.active = true; }

                }
            }
            else
            {
                daily_cal.DAYS[Na].active = false;
            }

        }

    }

    public void set_cur_date_cal(int I)
    {

        // Builds "month/day/year" for the invariant-culture parse; day 7 of month 4 becomes
        // "4/07/year" after the zero padding below.
        string date_str = daily_cal.cur_date.Month + "/" + I.ToString() + "/" + daily_cal.cur_date.Year;

        if (I < 10)//добавляем нули в дату. нужно для формата даты, не важно.
        {
            date_str = daily_cal.cur_date.Month + "/0" + I.ToString() + "/" + daily_cal.cur_date.Year;
        }
        print(date_str);
        // Calendar cells call this before load_level("daily"), so the daily level starts with
        // CurDate already set to the clicked day.
        GameController.Player.CurDate = System.Convert.ToDateTime(date_str, CultureInfo.InvariantCulture);
    }

    public void clear_daily_cal()
    {

    }



    //.....................................................
    public void start_game_level()
    {
        // The scroll rect is switched on first and then off only in D-pad mode, so it is active
        // exactly when the swiper is shown.
        game_level.swiper_scrool_rect.enabled = true;
        if (GameController.Player.enable_dpad)
        {
            game_level.D_pad.active = true;
            game_level.swiper.active = false;
            game_level.swiper_scrool_rect.enabled = false;
        }
        else
        {
            game_level.swiper.active = true;
            game_level.D_pad.active = false;

        }

    }

    //...............................
    public void print_coins_count(Text TXT)
    {
        TXT.text = GameController.decod(GameController.Player.coins).ToString();
    }

    public void try_to_buy_for_coins()
    {
        // The purchase happens only when the value from GameController.decod for the coins is at
        // least the character's cost.
        if (GameController.decod(GameController.Player.coins) >= GameController.GAME.CHARS[NUI_select_hero.cur_shown].cost)
        {
            GameController.ANAL.unlock_character(GameController.GAME.CHARS[NUI_select_hero.cur_shown].name);
            
            GameController.GAME.CHARS[NUI_select_hero.cur_shown].opened = true;
            // The new balance goes back through GameController.EncodeId before being stored,
            // matching how every reader here passes coins through decod.
            GameController.Player.coins = GameController.EncodeId(GameController.decod(GameController.Player.coins) - GameController.GAME.CHARS[NUI_select_hero.cur_shown].cost);
            GameController.SaveLoad.save_progress();
            GameController.SaveLoad.save_skins();
            // The newly bought character becomes the current hero, and set_select_hero saves the
            // skins again.
            set_select_hero();
            repaint_select_hero();

            GameController.GAME.add_effect("success", new Vector3(GameController.CamRoot.position.x, 24.29f, GameController.CamRoot.position.z), 75);
            GameController.GAME.play_sound("open_new_stuff", false, false);
            GameController.Interface.post.glow.gameObject.active = true;
        }
        else//шоб не заморачиваться.
        {
            // Going to add_coin_screen sets last_group, so start_select_hero keeps this character
            // selected when the player returns.
            GameController.Interface.show_group("add_coin_screen");
        }

    }
    public void select_hero_change(int to)
    {

        // to is expected to be -1 or 1. The hero image jumps 30 units that way and
        // update_select_hero slides it back, and the index wraps: with 5 characters, 4 + 1 becomes
        // 0.
        NUI_select_hero.cur_shown += to;
        NUI_select_hero.HERO.transform.localPosition = new Vector3(to * 30, 0, -3);
        if (NUI_select_hero.cur_shown < 0) { NUI_select_hero.cur_shown = GameController.GAME.CHARS.Length - 1; }
        if (NUI_select_hero.cur_shown > GameController.GAME.CHARS.Length - 1) { NUI_select_hero.cur_shown = 0; }

        repaint_select_hero();
    }
    public void set_select_hero()
    {
        // Makes the browsed character the player's hero and saves the skins.
        GameController.Player.cur_hero = NUI_select_hero.cur_shown;
        GameController.SaveLoad.save_skins();
    }

    public void start_select_hero()
    {

        // Coming back from the coin screen keeps the character that was being browsed; any other
        // entry starts at the current hero.
        if (last_group != "add_coin_screen")// если не сохранение костюма с прошлого раз, сохраняем
        {
            NUI_select_hero.cur_shown = GameController.Player.cur_hero;
        }
        NUI_select_hero.HERO.transform.localPosition = new Vector3(0, 0, -3);
        repaint_select_hero();
    }

    public void update_select_hero()
    {
        // A lerp factor of deltaTime * 25 (about 0.42 per frame at 60 fps) eases the image back to
        // centre within a few frames.
        NUI_select_hero.HERO.transform.localPosition = Vector3.Lerp(NUI_select_hero.HERO.transform.localPosition, new Vector3(), Time.deltaTime * 25);

        if (GameController.Joystick.press)
        {
            // Only exact left or right arrows count, and x is negated, so an arrow of (-1, 0, 0)
            // calls select_hero_change(1).
            if (GameController.Joystick.arrow == new Vector3(-1, 0, 0) | GameController.Joystick.arrow == new Vector3(1, 0, 0)) { select_hero_change((int)(-GameController.Joystick.arrow.x)); }
        }

    }



    public void repaint_select_hero()
    {

        // Title is a small 1-based counter such as "3/12" over the uppercased name.
        NUI_select_hero.name.text = "<size=17>" + (NUI_select_hero.cur_shown + 1) + "/" + GameController.GAME.CHARS.Length + "</size>\n" + GameController.GAME.CHARS[NUI_select_hero.cur_shown].name.ToUpper();
        NUI_select_hero.HERO.material = GameController.GAME.CHARS[NUI_select_hero.cur_shown].skin;

        // Each stat lights its first N icons, up to three: max_health 2 turns on i_life[0] and
        // i_life[1].
        for (int N = 0; N < 3; N++)
        {
            NUI_select_hero.i_gun[N].active = false;
            NUI_select_hero.i_life[N].active = false;
            NUI_select_hero.i_jet[N].active = false;
            NUI_select_hero.i_grenade[N].active = false;

            if (GameController.GAME.CHARS[NUI_select_hero.cur_shown].max_health > N) { NUI_select_hero.i_life[N].active = true; }
            if (GameController.GAME.CHARS[NUI_select_hero.cur_shown].max_shotgun > N) { NUI_select_hero.i_gun[N].active = true; }
            if (GameController.GAME.CHARS[NUI_select_hero.cur_shown].max_grenade > N) { NUI_select_hero.i_grenade[N].active = true; }
            if (GameController.GAME.CHARS[NUI_select_hero.cur_shown].max_jetpack > N) { NUI_select_hero.i_jet[N].active = true; }
        }
        NUI_select_hero.power_up.active = GameController.GAME.CHARS[NUI_select_hero.cur_shown].infinity_shotgun_powerUP;
        NUI_select_hero.in_coin_cost.text = GameController.GAME.CHARS[NUI_select_hero.cur_shown].cost.ToString();

        // Store products are indexed by character, so Purchaser.products needs at least as many
        // entries as CHARS. An empty cost leaves the previous text.
        if (GameController.Purchaser.products[NUI_select_hero.cur_shown].cost != "") { NUI_select_hero.in_money_cost.text = "OR BUY\n" + GameController.Purchaser.products[NUI_select_hero.cur_shown].cost; }
        NUI_select_hero.coin_you_have.text = GameController.decod(GameController.Player.coins).ToString();

        if (GameController.GAME.CHARS[NUI_select_hero.cur_shown].opened)
        {
            NUI_select_hero.not_purchased.active = false;
            NUI_select_hero.purchased.active = true;

        }
        else
        {
            NUI_select_hero.not_purchased.active = true;
            NUI_select_hero.purchased.active = false;
        }

    }
    //----------------------------------
    public void start_fin_daily_screen()
    {
        // Shows day, month abbreviation, apostrophe and two-digit year, then DAILY COMPLETE on the
        // following lines.
        fin_daily_complete_txt.text = GameController.Player.CurDate.Day + " " + int_to_months_str(GameController.Player.CurDate.Month) + " '" + GameController.Player.CurDate.Year.ToString().Substring(2, 2) + "\nDAILY\nCOMPLETE!";

        // Coins can be taken only when the played day is the day the daily was started on and no
        // completion key exists yet; otherwise only the menu button shows.
        if (GameController.Player.CurDate.Date != GameController.Player.CurDailyStartDate.Date | PlayerPrefs.HasKey(GameController.Player.CurDate.Date.ToString()))
        {
            fin_daily_take_coins.gameObject.active = false;
            fin_daily_goto_menu.gameObject.active = true;
        }
        else
        {
            fin_daily_take_coins.gameObject.active = true;
            fin_daily_goto_menu.gameObject.active = false;
        }

    }
    public void update_level_statistic()
    {

        // Each stat shows "saved/total" in both result texts, and is hidden entirely when the
        // level has none of that kind.
        if (GameController.Player.total_lvl_victims > 0)
        {
            result_victims.transform.parent.gameObject.active = true;
            result_victims.text = GameController.Player.saved_lvl_victims.ToString() + "/" + GameController.Player.total_lvl_victims.ToString();
            result_victims2.transform.parent.gameObject.active = true;
            result_victims2.text = GameController.Player.saved_lvl_victims.ToString() + "/" + GameController.Player.total_lvl_victims.ToString();
        }
        else
        {
            result_victims.transform.parent.gameObject.active = false;
            result_victims2.transform.parent.gameObject.active = false;
        }

        if (GameController.Player.total_lvl_coins > 0)
        {
            result_coins.transform.parent.gameObject.active = true;
            result_coins.text = GameController.Player.saved_lvl_coins.ToString() + "/" + GameController.Player.total_lvl_coins.ToString();
            result_coins2.transform.parent.gameObject.active = true;
            result_coins2.text = GameController.Player.saved_lvl_coins.ToString() + "/" + GameController.Player.total_lvl_coins.ToString();
        }
        else
        {
            result_coins.transform.parent.gameObject.active = false;
            result_coins2.transform.parent.gameObject.active = false;
        }
    }
    //main menu------------------------

    public void main_menu_check_new_daily()
    {//рэфлэкт
        // RE oscillates between 0.02 and 0.08, moving the reflection y between -15 and -6 and the
        // lid z by the same RE.
        float RE = Mathf.Sin(Time.time * 1.5f) * .03f + .05f;
        MM_daily_close_reflect.localPosition = new Vector3(2, -18 + (RE * 150), 5);
        MM_daily_close_top.localPosition = new Vector3(0, 0, RE);


        // Time left until midnight; the first eight characters of TimeSpan.ToString are hh:mm:ss
        // when less than a day remains.
        TimeSpan time_to_next = TimeSpan.FromDays(1) - DateTime.Now.TimeOfDay;
        string str_time = time_to_next.ToString().Substring(0, 8);
        next_daily_txt.text = "next " + str_time;

        // On a date change, today and CurDate move to the new day and the daily button is
        // repainted for it.
        if (GameController.Player.today.Date != System.DateTime.Now.Date)
        {
            GameController.Player.today = System.DateTime.Now.Date;
            GameController.Player.CurDate = GameController.Player.today.Date;
            set_daily_btn();

        }

    }

    public void set_main_menu()
    {
        // CurDate takes the current time of day as well as the date; the daily checks here compare
        // .Date.
        GameController.Player.CurDate = DateTime.Now;
        coins_count.text = GameController.decod(GameController.Player.coins).ToString();
        hero_skin.material = GameController.GAME.CHARS[GameController.Player.cur_hero].skin;

        set_daily_btn();
        print_opened_victims();
        set_levels_group();

        if (GameController.Player.daily_open)
        {
            MM_daily.active = true;
            MM_daily_close.active = false;
            MM_daily_focus.gameObject.active = false;
        }
        else
        {
            MM_daily.active = false;
            MM_daily_close.active = true;
            MM_daily_focus.gameObject.active = false;
        }

        // Once cur_level passes daily_open_after_level while the daily is still locked, an opening
        // event is queued. A fade event is added first only for levels started from the menu, and
        // only if one is not already queued.
        if (GameController.Player.daily_open == false & GameController.Player.cur_level > GameController.Player.daily_open_after_level)
        {
            if (GameController.GAME.level.start_from_menu)
            {
                if (!GameController.Events.EV_exist("EV_fade_off")) { GameController.Events.add_EV("EV_fade_off", false); }
            }
            GameController.Events.add_EV("EV_open_daily", false);
        }
    }
    public void calculate_saved_npc_count()
    {
        GameController.Player.saved_npc_count = 0;
        // Sums the saved counts recorded for the current levels group only; entries from other
        // groups are ignored.
        foreach (player._global_progress GP in GameController.Player.saved_npc) { if (GP.level_group == GameController.Player.cur_levels_group) { GameController.Player.saved_npc_count += GP.count; } }
    }
    public void print_opened_victims()
    {
        calculate_saved_npc_count();
        opened_victims.text = GameController.Player.saved_npc_count.ToString();

    }

    public string int_to_months_str(int I)
    {
        if (I == 1) { return "JAN"; }
        if (I == 2) { return "FEB"; }
        if (I == 3) { return "MAR"; }
        if (I == 4) { return "APR"; }
        if (I == 5) { return "MAY"; }
        if (I == 6) { return "JUN"; }
        if (I == 7) { return "JUL"; }
        if (I == 8) { return "AUG"; }
        if (I == 9) { return "SEPT"; }
        if (I == 10) { return "OCT"; }
        if (I == 11) { return "NOV"; }
        if (I == 12) { return "DEC"; }
        // Any value outside 1 to 12 returns the text "null".
        return "null";
    }

    public void set_daily_btn()
    {//нужно для оформления кнопки манюметни

        string month = int_to_months_str(GameController.Player.CurDate.Month);
        daily_date.text = "<size=30>" + GameController.Player.CurDate.Day + "</size>\n" + month;
        // A completion key for CurDate shows the completed badge. Otherwise the prize badge shows
        // only when CurDate is today, so past days picked in the calendar show neither.
        if (PlayerPrefs.HasKey(GameController.Player.CurDate.Date.ToString()))
        {
            daily_complet.active = true;
            cur_daily_priz.active = false;
        }
        else
        {
            daily_complet.active = false;
            if (GameController.Player.CurDate.Date == System.DateTime.Now.Date)
            { cur_daily_priz.active = true; }
            else { cur_daily_priz.active = false; }
        }
    }

    public void set_levels_group()
    {
        copter_small.gameObject.active = false;
        finger.gameObject.active = false;

        // The arrows and the label frame take the group's colour; the arrows are disabled at the
        // first and last groups.
        prev_levels_group.GetComponent<Image>().color = GameController.GAME.levels_group[GameController.Player.cur_levels_group].lable_color;
        next_levels_group.GetComponent<Image>().color = GameController.GAME.levels_group[GameController.Player.cur_levels_group].lable_color;
        level_lable.transform.parent.GetComponent<Image>().color = GameController.GAME.levels_group[GameController.Player.cur_levels_group].lable_color;
        level_lable.text = GameController.GAME.levels_group[GameController.Player.cur_levels_group].name;
        prev_levels_group.interactable = true;
        next_levels_group.interactable = true;
        in_developing.active = GameController.GAME.levels_group[GameController.Player.cur_levels_group].in_developing;

        if (GameController.Player.cur_levels_group == 0) { prev_levels_group.interactable = false; }
        if (GameController.Player.cur_levels_group == GameController.GAME.levels_group.Length - 1) { next_levels_group.interactable = false; }
        // N starts at the count of non-empty slots in earlier groups, so numbering runs on across
        // groups: after a group 0 with 20 levels, group 1's first button reads -21-.
        int N = 0;
        if (GameController.Player.cur_levels_group > 0)
        {
            for (int N2 = 0; N2 < GameController.Player.cur_levels_group; N2++)//считаем с какого номера пойди список уровней

            {

                for (int NN = 0; NN < 25; NN++)
                {
                    string LVL = GameController.GAME.levels_group[N2].levels[NN];

                    if (LVL != "")
                    {
                        N++;
                    }
                }

            }
        }
        for (int NN = 0; NN < 25; NN++)//пересчитываем кнопки
        {
            string c_lvl = GameController.GAME.levels_group[GameController.Player.cur_levels_group].levels[NN];
            if (c_lvl != "")
            {
                N++;
                level_UI[NN].BTN.gameObject.active = true;
                level_UI[NN].lableTXT.text = "-" + N.ToString() + "-";

                bool block = false;
                // A level is blocked when it has a positive victim threshold above the saved
                // count. Its number is hidden and the lock shows "saved/threshold".
                if (GameController.GAME.levels_group[GameController.Player.cur_levels_group].victim_block[NN] > 0 && GameController.GAME.levels_group[GameController.Player.cur_levels_group].victim_block[NN] > GameController.Player.saved_npc_count)
                {
                    level_UI[NN].block.active = true; level_UI[NN].block.transform.GetChild(1).GetComponent<Text>().text = GameController.Player.saved_npc_count.ToString() + "/" + GameController.GAME.levels_group[GameController.Player.cur_levels_group].victim_block[NN];
                    block = true;
                    level_UI[NN].lableTXT.gameObject.active = false;
                }
                else { level_UI[NN].block.active = false; level_UI[NN].lableTXT.gameObject.active = true; }

                level_UI[NN].fin.active = false;
                level_UI[NN].not_fin.active = false;
                // Buttons numbered above cur_level are disabled, as are all buttons in a group
                // under development and slots whose name is "null". With cur_level 7, buttons 1 to
                // 7 are playable.
                if (N >= GameController.Player.cur_level + 1 | in_developing.active | c_lvl == "null")
                {
                    level_UI[NN].BTN.interactable = false;

                }
                else
                {
                    level_UI[NN].BTN.interactable = true;
                    // The button is renamed to its level number.
                    level_UI[NN].BTN.name = N.ToString();

                    level_UI[NN].BTN.onClick.RemoveAllListeners();
                    // A blocked but reachable level opens the laboratory instead of loading. c_lvl
                    // is declared inside the loop, so each listener keeps its own level name.
                    if (block) { level_UI[NN].BTN.onClick.AddListener(() => GameController.Interface.show_group("laboratory")); }
                    else
                    {
                        level_UI[NN].BTN.onClick.AddListener(() => GameController.GAME.load_level(c_lvl));
                    }

                    // & binds tighter than |, so this reads (coins short and finished) or (victims
                    // short and finished): a finished level missing either collectible gets
                    // not_fin.
                    if (GameController.GAME.levels_group[GameController.Player.cur_levels_group].coin_opened[NN] < GameController.GAME.levels_group[GameController.Player.cur_levels_group].coin_max[NN] & N < GameController.Player.cur_level
                        | GameController.GAME.levels_group[GameController.Player.cur_levels_group].victim_opened[NN] < GameController.GAME.levels_group[GameController.Player.cur_levels_group].victim_max[NN] & N < GameController.Player.cur_level)
                    {
                        level_UI[NN].fin.active = false;
                        level_UI[NN].not_fin.active = true;

                        level_UI[NN].not_fin.transform.GetChild(0).gameObject.active = false;
                        level_UI[NN].not_fin.transform.GetChild(1).gameObject.active = false;

                        // not_fin child 0 flags missing coins and child 1 missing victims; both
                        // can be on at once.
                        if (GameController.GAME.levels_group[GameController.Player.cur_levels_group].coin_opened[NN] < GameController.GAME.levels_group[GameController.Player.cur_levels_group].coin_max[NN])
                        {
                            level_UI[NN].not_fin.transform.GetChild(0).gameObject.active = true;
                        }

                        if (GameController.GAME.levels_group[GameController.Player.cur_levels_group].victim_opened[NN] < GameController.GAME.levels_group[GameController.Player.cur_levels_group].victim_max[NN])
                        {
                            level_UI[NN].not_fin.transform.GetChild(1).gameObject.active = true;
                        }
                    }
                    else
                    {
                        // Numbers below cur_level are finished. The button equal to cur_level is
                        // the next to play: level 1 gets only the finger, level 2 both markers,
                        // level 3 and later only the copter.
                        if (N < GameController.Player.cur_level)
                        {
                            level_UI[NN].fin.active = true;
                        }
                        else
                        {
                            if (N > 1)
                            {
                                copter_small.gameObject.active = true;
                                copter_small.position = level_UI[NN].BTN.transform.position;
                            }
                            if (N < 3)
                            {
                                finger.gameObject.active = true;
                                finger.position = level_UI[NN].BTN.transform.position;
                            }
                        }
                    }
                }
            }
            else
            {
                level_UI[NN].BTN.gameObject.active = false;
            }
        }

    }

    //............... общее

    void start_post()
    {
        // Shows the black overlay and its parent and hides the other overlay pieces.
        this.post.black.transform.parent.gameObject.active = true;
        this.post.black.gameObject.active = true;
        this.post.parachutist.active = false;
        this.post.wind.active = false;
        this.post.wait.active = false;
        this.post.glow.gameObject.active = false;
    }

    /// <summary>
    /// Builds every pooled UI object and collects the groups once; the later start_ methods expect
    /// these pools to exist.
    /// </summary>
    void Awake()
    {
        tutor_move.active = false;
        tutor_attak.active = false;
        tutor_item.gameObject.active = false;
        start_post();
        
        build_level_UI();
        load_daily_cal();
        load_laboratory();

        foreach (Transform GR in nui_groups_root)
        {
            nui_groups.Add(GR.GetComponent<nui_group>());
        }
    }

    void Start()
    {
        // Shows the level after which the daily opens.
        MM_daily_txt.text = "FIN\nlvl -" + GameController.Player.daily_open_after_level + "-";

        // screen_holder starts hidden; the cutscene hand is hidden through
        // GameController.Interface.
        this.screen_holder.active = false; GameController.Interface.cutscene_hend.active = false;



    }

    void Update()
    {
        // Lets the active group run its per-frame handler, such as update_laboratory or
        // update_select_hero.
        if (cur_group_S != null) { cur_group_S.update_event.Invoke(); }

        if (debug_txt_F > 0)
        {
            debug_txt_F -= Time.deltaTime;
            if (debug_txt_F <= 0)
            {
                debug_txt.text = "";
            }

        }

        // confirm moves one step toward zero each frame, so _confirm(5) reaches 0 five frames
        // later while keeping its sign until then.
        if (confirm > 0) { confirm--; }
        if (confirm < 0) { confirm++; }

        // The requested group appears on the third Update after delay_show_group is called. A
        // newer call replaces both the name and the countdown.
        if (delay_show_group_int > 0)
        {
            delay_show_group_int--;
            if (delay_show_group_int == 0)
            {
                show_group(delay_show_group_name);
            }
        }


    }

    public void update_hero_lives()
    {
        for (int N = 0; N < 3; N++)
        {
            // Up to three life icons: slots below max_life are shown, white for remaining life and
            // black for lost, and all are hidden when there is no hero.
            if (GameController.GAME.level.heroS != null && N < GameController.GAME.level.heroS.max_life)
            {
                hero_life[N].gameObject.active = true;
                if (N < GameController.GAME.level.heroO.life) { hero_life[N].color = new Color(1, 1, 1); }
                else { hero_life[N].color = new Color(0, 0, 0); }
            }
            else
            {
                hero_life[N].gameObject.active = false;
            }
        }

    }
    //система

    public void _confirm(int C)
    {
        // Starts the countdown that Update runs toward zero.
        confirm = C;
    }

    public void previous_group()
    {

        // Needs at least two entries. It drops the current name and shows the one before without
        // adding it again, so repeated calls walk back through history.
        if (history.Count > 1)
        {
            last_group = cur_group;

            history.RemoveAt(history.Count - 1);
            cur_group = history[history.Count - 1];

            show_cur();

        }

    }

    public void delay_show_group(string name)
    {
        delay_show_group_name = name;
        // Three frames of delay; Update performs the switch.
        delay_show_group_int = 3;

    }


    public void show_group(string name)
    {
        // Asking for the group already shown does nothing, so history gets no duplicate entries in
        // a row.
        if (cur_group != name)
        {

            last_group = cur_group;
            cur_group = name;
            history.Add(name);
            // History holds at most ten names; the oldest is dropped first.
            if (history.Count > 10) { history.RemoveAt(0); }

            show_cur();


        }

    }

    void show_cur()
    {
        // The group being left gets its end_event before everything is hidden.
        if (cur_group_S) { cur_group_S.end_event.Invoke(); }
        cur_group_S = null;

        bool rescale_shift = false;
        bool rescale_self = false;

        foreach (nui_group NG in nui_groups)
        {
            // When both the old and the new group have rescale_start, every group's phase is
            // reset. The new group then starts at phase 0.35 whenever the old one had
            // rescale_start.
            if (NG.name == last_group & NG.rescale_start) { rescale_shift = true; }
            if (NG.name == cur_group & NG.rescale_start) { rescale_self = true; }
        }


        foreach (nui_group NG in nui_groups)
        {
            NG.Hide();
            if (rescale_shift & rescale_self)
            {
                NG.phase = 0;
            }
        }

        // Only the first group whose name matches is shown. With no match nothing is shown and
        // cur_group_S stays null, so Update runs no handler.
        foreach (nui_group NG in nui_groups)
        {
            if (NG.name == cur_group)
            {
                cur_group_S = NG;
                NG.Show();
                if (rescale_shift)
                {
                    NG.phase = .35f;

                }
                break;
            }
        }


    }

    public void update_coin_screen()
    {
        otherEL.coin_screen_coin_count.text = GameController.decod(GameController.Player.coins).ToString();
        // The add-coins button is clickable only while an ad is ready; this is rechecked each
        // call.
        otherEL.coin_screen_add_coin_btn.interactable = GameController.Uads.adv_ready();

    }

    public void screen_holder_enable(bool ENABLE)
    {
        // Called with a flag so one UI event can show or hide the holder.
        this.screen_holder.active = ENABLE;
    }
}
