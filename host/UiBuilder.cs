// Builds GameUi's interface in scene "GAME": one nui_group per screen, the screens' objects and the Inspector wiring.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// All helpers read the static ui and groupsRoot, which Build sets before the first screen, so the
/// helpers work only during Build. On with a Type looks its target up in the scene while wiring, so
/// those objects must exist before Build runs.
/// </summary>
public static class UiBuilder
{
    /// <summary>
    /// The GameUi being filled; every persistent call aimed at ui targets this one component.
    /// </summary>
    static GameUi ui;
    static Transform groupsRoot;

    /// <summary>
    /// Dark is 60 % opaque black for screen_holder; Plate colours every button and popup
    /// background, Gold the icons and marks.
    /// </summary>
    static readonly Color Dark = new Color(0f, 0f, 0f, 0.6f), Plate = new Color(0.2f, 0.45f, 0.8f, 1f), Gold = new Color(0.85f, 0.6f, 0.15f, 1f);
    static readonly Color White = new Color(1f, 1f, 1f, 1f), Black = new Color(0f, 0f, 0f, 1f);

    public static GameUi Build(GameObject go)
    {
        // CalendarDayNames gets the same GameUi so it can read daily_cal once DailyCalendar has
        // filled it.
        ui = go.AddComponent<GameUi>();
        go.AddComponent<CalendarDayNames>().ui = ui;
        Transform canvas = Obj("canvas", go.transform).transform;
        // screen_holder is created before nui_groups, so it is the canvas's first child; popups
        // switch it on and off.
        ui.screen_holder = Img("screen_holder", canvas, Dark).gameObject;
        groupsRoot = ui.nui_groups_root = Obj("nui_groups", canvas).transform;

        // Screens are built in this fixed order, each adding one child under nui_groups_root.
        MainMenu();
        GameLevel();
        Pause();
        FinLevel();
        DeadScreen();
        CheckpointScreen();
        SelectHero();
        AddCoins();
        Laboratory();
        Cinematic();
        // _confirm receives 3 from evacuate and -3 from stay.
        Popup("confirm_evacuation", p =>
        {
            Txt("evacuate_question", p, 0, 60, "EVACUATE?");
            On(Btn("evacuate", p, -80, -60).onClick, ui, "_confirm", 3);
            On(Btn("stay", p, 80, -60).onClick, ui, "_confirm", -3);
        });
        Popup("continue_daily", p =>
        {
            // The ad call passes continue_daily as its argument; declining shows dead_screen.
            On(Btn("continue_ad", p, 0, 0).onClick, typeof(my_UnityAds), "show_rewarded", "continue_daily");
            On(Btn("no_continue", p, 0, -80).onClick, ui, "show_group", "dead_screen");
        });
        Popup("daily_unlocked", p => On(Btn("daily_ok", p, 0, -80).onClick, ui, "previous_group"));
        DailyCalendar();
        FinDaily();
        Popup("exit_game", p =>
        {
            On(Btn("exit_yes", p, -80, -60).onClick, typeof(GameController), "exit_game");
            On(Btn("exit_no", p, 80, -60).onClick, ui, "previous_group");
        });
        Popup("rate_game_1", p =>
        {
            // Both listeners sit on one button and run in the order added: the rate link, then
            // fin_level_screen.
            Button rate = Btn("rate", p, -80, -60);
            On(rate.onClick, typeof(links), "open_rate_game");
            On(rate.onClick, ui, "show_group", "fin_level_screen");
            On(Btn("rate_later", p, 80, -60).onClick, ui, "show_group", "fin_level_screen");
        });
        PurchaseNoAds();
        Settings();
        Cutscene();
        // Overlays comes last because it reads it_grenade and it_jetpack, which GameLevel creates.
        Overlays(canvas);
        return ui;
    }

    // ---- helpers

    static GameObject Obj(string name, Transform parent, float x = 0f, float y = 0f, bool active = true)
    {
        // Every UI object gets a RectTransform at creation; SetParent with false keeps the local
        // values, then the position is set in the parent's space.
        var g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0f);
        if (!active) g.SetActive(false);
        return g;
    }

    static Image Img(string name, Transform parent, Color c, float x = 0f, float y = 0f, bool active = true)
    {
        // An Img is an Obj carrying an Image tinted c.
        Image i = Obj(name, parent, x, y, active).AddComponent<Image>();
        i.color = c;
        return i;
    }

    static Text Txt(string name, Transform parent, float x = 0f, float y = 0f, string text = "")
    {
        Text t = Obj(name, parent, x, y).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Btn(string name, Transform parent, float x, float y, bool active = true)
    {
        // A button is a Plate-coloured Image with a Button on the same object.
        return Img(name, parent, Plate, x, y, active).gameObject.AddComponent<Button>();
    }

    static GameObject[] Icons(string name, Transform parent, float y)
    {
        var icons = new GameObject[3];
        // Three Gold images named name_0 to name_2 at x 60, 90 and 120 on row y.
        for (int i = 0; i < icons.Length; i++) icons[i] = Img(name + "_" + i, parent, Gold, 60 + i * 30, y).gameObject;
        return icons;
    }

    /// <summary>A persistent call: target is a scene Object, or the type of one that GameScene built before the UI.</summary>
    static void On(UnityEvent e, object target, string method, object arg = null)
    {
        // A Type is resolved now with FindObjectOfType, so the object it finds is fixed at wiring
        // time.
        if (target is Type t) target = UnityEngine.Object.FindObjectOfType(t);
        // Only a null arg picks the argument-less overload; a boxed false or 0 is not null and
        // goes through as an argument, as enable_Dpad and screen_holder_enable use.
        if (arg == null) e.AddPersistentListener((UnityEngine.Object)target, method);
        else e.AddPersistentListener((UnityEngine.Object)target, method, arg);
    }

    /// <summary>A screen: nui_group named as the screen under nui_groups_root, with one hidden panel as its element.</summary>
    static Transform Group(string name, string start = null, string update = null, string end = null)
    {
        // The group's object takes the screen's name, so show_group names such as game_level match
        // it.
        var g = Obj(name, groupsRoot).AddComponent<nui_group>();
        g.start_event = new UnityEvent();
        g.update_event = new UnityEvent();
        g.end_event = new UnityEvent();
        // The panel starts inactive and is the group's only element so far; screens add children
        // to the returned panel, and GroupOf climbs back to the group.
        GameObject panel = Obj(name + "_panel", g.transform, 0f, 0f, false);
        g.nui_elements = new List<GameObject> { panel };
        // Each given name becomes a persistent call to that GameUi method on the matching event.
        if (start != null) On(g.start_event, ui, start);
        if (update != null) On(g.update_event, ui, update);
        if (end != null) On(g.end_event, ui, end);
        return panel.transform;
    }

    /// <summary>
    /// Works only on a panel returned by Group, whose parent carries the nui_group.
    /// </summary>
    static nui_group GroupOf(Transform panel) { return panel.parent.GetComponent<nui_group>(); }

    /// <summary>A dialog over the dimmed screen_holder that opens with the rescale curves.</summary>
    static Transform Popup(string name, Action<Transform> fill, string start = null)
    {
        // Group is called without event names, so the start method below is wired first and
        // screen_holder_enable(true) second.
        Transform p = Group(name);
        nui_group g = GroupOf(p);
        g.rescale_start = true;
        if (start != null) On(g.start_event, ui, start);
        On(g.start_event, ui, "screen_holder_enable", true);
        On(g.end_event, ui, "screen_holder_enable", false);
        // The background is added before fill, so it is the panel's first child and the dialog's
        // content comes after it.
        Img(name + "_bg", p, Plate);
        fill(p);
        return p;
    }

    // ---- screens

    static void MainMenu()
    {
        // The start event runs set_main_menu and the update event main_menu_check_new_daily.
        Transform p = Group("main_menu", "set_main_menu", "main_menu_check_new_daily");
        Image bg = Img("menu_bg", p, new Color(0.1f, 0.3f, 0.5f, 1f));
        // auto_scroll moves the menu background image at speed 0.05.
        auto_scroll scroll = bg.gameObject.AddComponent<auto_scroll>();
        scroll.IM = bg;
        scroll.speed = 0.05f;
        Obj("game_title", p, 0, 220);
        Transform levels = Obj("levels", p, 190, -35).transform;
        Transform other = Obj("other", p, -190, -35).transform;

        // levels block: the 5x5 grid is cloned from LVL_ref by GameUi.Awake
        ui.level_UI_root = Obj("level_buttons", levels).transform;
        // The level button template starts inactive; its children are label, block (lock, count),
        // not_fin (coins_left, victims_left) and fin, in that order.
        Button lvl = Btn("LVL_ref", levels, 0, 0, false);
        lvl.GetComponent<Image>().color = new Color(0.3f, 0.6f, 0.9f, 1f);
        Txt("label", lvl.transform, 0, 0);
        GameObject block = Obj("block", lvl.transform);
        Img("lock", block.transform, Black);
        Txt("count", block.transform, 0, -20);
        GameObject notFin = Obj("not_fin", lvl.transform, 0, -25);
        Img("coins_left", notFin.transform, White, -10, 0);
        Img("victims_left", notFin.transform, White, 10, 0);
        Img("fin", lvl.transform, Gold, 0, -25);
        ui.LVL_ref = lvl.gameObject;
        ui.in_developing = Obj("in_developing", levels);
        Image plate = Img("level_group_plate", levels, Plate, 0, 190);
        ui.level_lable = Txt("level_group_name", plate.transform);
        ui.prev_levels_group = Btn("prev_group", levels, -150, 190);
        // The arrows pass -1 and 1 to change_cur_levels_group.
        On(ui.prev_levels_group.onClick, typeof(player), "change_cur_levels_group", -1);
        ui.next_levels_group = Btn("next_group", levels, 150, 190);
        On(ui.next_levels_group.onClick, typeof(player), "change_cur_levels_group", 1);
        // copter_small and finger start inactive; the finger component sits on the hand image, not
        // on the root assigned to ui.finger.
        GameObject copter = Obj("copter_small", levels, 0, 0, false);
        copter.AddComponent<copter_small>().copter_root = Img("copter", copter.transform, White, 0, 20).transform;
        ui.copter_small = copter.transform;
        GameObject fingerRoot = Obj("finger", levels, 0, 0, false);
        Img("finger_hand", fingerRoot.transform, White).gameObject.AddComponent<finger>();
        ui.finger = fingerRoot.transform;

        // other block: coins, hero, laboratory, daily, settings, links
        Button coins = Btn("buy_coins", other, 0, 200);
        // Opens add_coin_screen by group name.
        On(coins.onClick, ui, "show_group", "add_coin_screen");
        ui.coins_count = Txt("coins_count", coins.transform);
        Button heroes = Btn("heroes", other, -80, 100);
        On(heroes.onClick, ui, "show_group", "select_hero");
        ui.hero_skin = Img("hero_skin", heroes.transform, White);
        Button lab = Btn("laboratory", other, 80, 100);
        On(lab.onClick, ui, "show_group", "laboratory");
        ui.opened_victims = Txt("opened_victims", lab.transform);

        // daily and daily_locked share position (0, 0) in the other block; the lid, reflect and
        // unlock_text live inside daily_locked.
        Button daily = Btn("daily", other, 0, 0);
        On(daily.onClick, ui, "show_group", "daily_calendar");
        ui.MM_daily = daily.gameObject;
        ui.daily_date = Txt("daily_date", daily.transform);
        ui.cur_daily_priz = Img("daily_prize", daily.transform, Gold, 30, 30).gameObject;
        ui.daily_complet = Img("daily_complete", daily.transform, White, 30, 30).gameObject;
        ui.next_daily_txt = Txt("next_daily", other, 0, -50);
        Button closed = Btn("daily_locked", other, 0, 0);
        On(closed.onClick, typeof(events), "add_EV_shake_closed_daily");
        ui.MM_daily_close = closed.gameObject;
        ui.MM_daily_close_top = Img("lid", closed.transform, Plate).transform;
        ui.MM_daily_close_reflect = Img("reflect", closed.transform, White, 2, -18).transform;
        ui.MM_daily_txt = Txt("unlock_text", closed.transform);
        // The focus image is fully transparent and starts inactive.
        ui.MM_daily_focus = Img("daily_focus", other, new Color(0f, 0f, 0f, 0f), 0, 0, false);
        // The day arrows pass -1 and 1 to change_player_CurDate.
        On(Btn("prev_day", other, -60, -80).onClick, typeof(player), "change_player_CurDate", -1);
        On(Btn("next_day", other, 60, -80).onClick, typeof(player), "change_player_CurDate", 1);

        On(Btn("settings", other, -80, -150).onClick, ui, "show_group", "settings");
        On(Btn("more_games", other, 80, -150).onClick, typeof(links), "open_more_games");
    }

    static void GameLevel()
    {
        // The start event runs start_game_level and the update event update_hero_lives.
        Transform p = Group("game_level", "start_game_level", "update_hero_lives");
        ui.hero_life = new Image[3];
        // Three hearts at x -300, -260 and -220 along y 220.
        for (int i = 0; i < ui.hero_life.Length; i++) ui.hero_life[i] = Img("heart_" + i, p, White, -300 + i * 40, 220);
        On(Btn("pause", p, 300, 220).onClick, ui, "start_pause");
        // taps on the level (aims) go to the joystick whatever the control mode
        On(Btn("tap_area", p, 0, 0).onClick, typeof(joystick), "_press_real");

        // The item buttons hang under left_anchor and the D-pad under right_anchor, at opposite
        // corners of the panel.
        var sc = ui.screen_control = new GameUi._screen_control();
        sc.left = Obj("left_anchor", p, -300, -200).transform;
        sc.Right = Obj("right_anchor", p, 300, -200).transform;
        // Only the shotgun button gets the modifier bubble.
        ui.it_shotgun = Item("shotgun", sc.left, true);
        ui.it_grenade = Item("grenade", sc.left, false);
        ui.it_jetpack = Item("jetpack", sc.left, false);
        // sc.it keeps the items in shotgun, grenade, jetpack order.
        sc.it = new[] { ui.it_shotgun.transform, ui.it_grenade.transform, ui.it_jetpack.transform };

        // the pad's buttons drive the joystick's DPadInput, as its EventTriggers do
        GameObject dpad = Obj("D_pad", sc.Right);
        Type d = typeof(DPadInput);
        // Up and down pass 1 and -1 to set_Yaxe, left and right -1 and 1 to set_Xaxe.
        On(Btn("dpad_up", dpad.transform, 0, 40).onClick, d, "set_Yaxe", 1);
        On(Btn("dpad_down", dpad.transform, 0, -40).onClick, d, "set_Yaxe", -1);
        On(Btn("dpad_left", dpad.transform, -40, 0).onClick, d, "set_Xaxe", -1);
        On(Btn("dpad_right", dpad.transform, 40, 0).onClick, d, "set_Xaxe", 1);
        // The centre button starts the circle and dpad_release ends it.
        On(Btn("dpad", dpad.transform, 0, 0).onClick, d, "start_circle");
        On(Btn("dpad_release", dpad.transform, 0, -80).onClick, d, "end_circle");
        sc.Dpad = dpad.transform;

        // D_pad is the same object as sc.Dpad; the swiper's ScrollRect sits on the swiper itself.
        var gl = ui.game_level = new GameUi._game_level();
        gl.D_pad = dpad;
        gl.swiper = Obj("swiper", p);
        gl.swiper_scrool_rect = gl.swiper.AddComponent<ScrollRect>();
    }

    /// <summary>Item button: child 0 the count Text, whose child 0 is the selection sprite and child 1 the modifier bubble.</summary>
    static Button Item(string name, Transform parent, bool modifier)
    {
        Button b = Btn("item_" + name, parent, 0, 0);
        // The button passes its own item name, such as grenade, to select_hero_item_if_no_ev.
        On(b.onClick, typeof(GameController), "select_hero_item_if_no_ev", name);
        // count is created first, so it is the button's child 0; selected becomes count's child 0
        // and, for the shotgun only, the modifier image its child 1.
        Text count = Txt("count", b.transform, 0, -30);
        Obj("selected", count.transform).AddComponent<SpriteRenderer>();
        if (modifier) Txt("modifier_count", Img("modifier", count.transform, Gold, 25, 25).transform);
        return b;
    }

    static void Pause()
    {
        // An empty fill: every control is added after the popup's background, with
        // update_level_statistic as the start call.
        Transform p = Popup("pause", q => { }, "update_level_statistic");
        ui.pause_lvl_txt = Txt("pause_level_name", p, 0, 150);
        ui.result_victims2 = Txt("value", Obj("pause_victims", p, -60, 80).transform);
        ui.result_coins2 = Txt("value", Obj("pause_coins", p, 60, 80).transform);
        // play returns to game_level.
        On(Btn("play", p, 0, 0).onClick, ui, "show_group", "game_level");
        On(Btn("pause_restart", p, -80, -80).onClick, typeof(GameController), "restart_level");
        On(Btn("pause_menu", p, 80, -80).onClick, typeof(GameController), "goto_main_menu");
        On(Btn("pause_settings", p, 0, -160).onClick, ui, "show_group", "settings");
    }

    static void FinLevel()
    {
        // update_level_statistic is the first start call; start_fin_screen, add_opened_victims and
        // report_level_stat follow in the order they are added.
        Transform p = Group("fin_level_screen", "update_level_statistic");
        On(GroupOf(p).start_event, ui, "start_fin_screen");
        // the level's results: best rescue count (saved_npc), group figures, cur_level, analytics
        On(GroupOf(p).start_event, typeof(player), "add_opened_victims");
        On(GroupOf(p).start_event, typeof(GameUi), "report_level_stat"); // after the line above (wired later)
        ui.fin_screen_lvl_name = Txt("fin_level_name", p, 0, 200);
        // the middle statistics are an element so that Show brings them back after a panel offer hid them
        GameObject mid = ui.FS_statistic_middle = Obj("statistic_middle", GroupOf(p).transform, 0, 0, false);
        GroupOf(p).nui_elements.Add(mid);
        ui.result_victims = Txt("value", Obj("victims_row", mid.transform, -60, 0).transform);
        ui.result_coins = Txt("value", Obj("coins_row", mid.transform, 60, 0).transform);
        GameObject top = ui.FS_statistic_top = Obj("statistic_top", p, 0, 150);
        ui.FS_vic_stat = Obj("victims", top.transform, -60, 0);
        ui.FS_vic_text = Txt("value", ui.FS_vic_stat.transform);
        ui.FS_coin_stat = Obj("coins", top.transform, 60, 0);
        ui.FS_coin_text = Txt("value", ui.FS_coin_stat.transform);
        Button getChar = Btn("get_char", p, 0, 40);
        On(getChar.onClick, ui, "open_shop_from_fin_screen");
        ui.FS_get_char = getChar.gameObject;
        // The image is named 0 at creation.
        ui.FS_npc = Img("0", getChar.transform, White); // start_fin_screen keeps the offered hero's index in this name
        // fin_unlock_cp shares get_char's position (0, 40).
        Button unlock = Btn("fin_unlock_cp", p, 0, 40);
        On(unlock.onClick, ui, "show_group", "purchase_noADS");
        ui.fin_screen_unlockCP = unlock.gameObject;
        On(Btn("next_level", p, 0, -100).onClick, typeof(GameController), "load_next_level");
        On(Btn("fin_restart", p, -100, -180).onClick, typeof(GameController), "restart_level");
        On(Btn("fin_menu", p, 100, -180).onClick, typeof(GameController), "goto_main_menu");
    }

    static void DeadScreen()
    {
        // update_level_statistic runs before start_dead_screen on the start event.
        Transform p = Group("dead_screen", "update_level_statistic");
        On(GroupOf(p).start_event, ui, "start_dead_screen");
        ui.ds_npc_skin = Img("dead_hero", p, White, 0, 120);
        Button unlock = Btn("dead_unlock_cp", p, 0, 20);
        On(unlock.onClick, ui, "show_group", "purchase_noADS");
        ui.ds_unlock_cp = unlock.gameObject;
        On(Btn("restart", p, -80, -100).onClick, typeof(GameController), "restart_level");
        // load_level("") reloads the current level and goes on from a set checkpoint (restart_level clears it).
        On(Btn("continue", p, 0, -100).onClick, typeof(GameController), "load_level", "");
        On(Btn("menu", p, 80, -100).onClick, typeof(GameController), "goto_main_menu");
    }

    static void CheckpointScreen()
    {
        // checkpoint_screen wires start_checkpoint_screen on start and update_checkpoint_screen on
        // update.
        Transform p = Popup("checkpoint_screen", q => { }, "start_checkpoint_screen");
        On(GroupOf(p).update_event, ui, "update_checkpoint_screen");
        var cs = ui.checkpoint_screen = new GameUi._checkpoint_screen();
        cs.ad = Btn("checkpoint_ad", p, 0, 60);
        // The ad button passes checkpoint as the reward argument.
        On(cs.ad.onClick, typeof(my_UnityAds), "show_rewarded", "checkpoint");
        cs.coin = Btn("checkpoint_coins", p, 0, -20);
        // The coin button runs, in order, substract_checkpoint_cost, add_checkpoint,
        // set_checkpoint and a return to game_level.
        On(cs.coin.onClick, typeof(player), "substract_checkpoint_cost");
        On(cs.coin.onClick, typeof(player), "add_checkpoint");
        On(cs.coin.onClick, typeof(player), "set_checkpoint");
        On(cs.coin.onClick, ui, "show_group", "game_level");
        cs.cost = Txt("checkpoint_cost", cs.coin.transform);
        // The your_coins Text is created here and passed to print_coins_count as its argument
        // object.
        On(GroupOf(p).start_event, ui, "print_coins_count", Txt("your_coins", p, 0, 140));
        On(Btn("checkpoint_unlock_all", p, 0, -100).onClick, ui, "show_group", "purchase_noADS");
        On(Btn("checkpoint_skip", p, 0, -180).onClick, ui, "show_group", "game_level");
    }

    static void SelectHero()
    {
        // The start event runs start_select_hero and the update event update_select_hero.
        Transform p = Group("select_hero", "start_select_hero", "update_select_hero");
        var s = ui.NUI_select_hero = new GameUi._select_hero();
        s.HERO = Img("hero_preview", p, White, 0, 60);
        s.name = Txt("hero_name", p, 0, 200);
        s.daily = Txt("hero_daily", p, 0, 170, "DAILY");
        s.coin_you_have = Txt("coins_you_have", p, 200, 220);
        // Four rows of three icons at y 20, -10, -40 and -70.
        s.i_life = Icons("life", p, 20);
        s.i_gun = Icons("gun", p, -10);
        s.i_grenade = Icons("grenade", p, -40);
        s.i_jet = Icons("jet", p, -70);
        s.power_up = Img("power_up", p, Gold, 150, -100).gameObject;
        s.purchased = Obj("purchased", p, 0, -150);
        Button choose = Btn("choose_hero", s.purchased.transform, 0, 0);
        // choose_hero runs set_select_hero before previous_group.
        On(choose.onClick, ui, "set_select_hero");
        On(choose.onClick, ui, "previous_group");
        s.not_purchased = Obj("not_purchased", p, 0, -150);
        Button coins = Btn("buy_for_coins", s.not_purchased.transform, -80, 0);
        On(coins.onClick, ui, "try_to_buy_for_coins");
        s.in_coin_cost = Txt("coin_cost", coins.transform);
        Button money = Btn("buy_hero", s.not_purchased.transform, 80, 0);
        On(money.onClick, typeof(player), "try_to_purchase_char");
        s.in_money_cost = Txt("money_cost", money.transform);
        // Each arrow plays click_sound, then passes -1 or 1 to select_hero_change.
        Button prev = Btn("prev_hero", p, -200, 60);
        On(prev.onClick, ui, "click_sound");
        On(prev.onClick, ui, "select_hero_change", -1);
        Button next = Btn("next_hero", p, 200, 60);
        On(next.onClick, ui, "click_sound");
        On(next.onClick, ui, "select_hero_change", 1);
        On(Btn("hero_back", p, -300, 220).onClick, ui, "previous_group");
    }

    static void AddCoins()
    {
        // add_coin_screen's start calls start_add_coins_screen and its update calls
        // update_coin_screen.
        Transform p = Popup("add_coin_screen", q => { }, "start_add_coins_screen");
        On(GroupOf(p).update_event, ui, "update_coin_screen");
        // otherEL is created here.
        ui.otherEL = new GameUi._other_elements();
        ui.otherEL.coin_screen_coin_count = Txt("your_coins", p, 0, 140);
        ui.otherEL.coin_screen_add_coin_btn = Btn("watch_ad", p, 0, 0);
        // The ad button passes coins as the reward argument.
        On(ui.otherEL.coin_screen_add_coin_btn.onClick, typeof(my_UnityAds), "show_rewarded", "coins");
        ui.add_coins_count = Txt("reward_amount", ui.otherEL.coin_screen_add_coin_btn.transform);
        On(Btn("coins_back", p, 0, -120).onClick, ui, "previous_group");
    }

    static void Laboratory()
    {
        // laboratory wires all three events: start_laboratory, update_laboratory and
        // close_laboratory.
        Transform p = Group("laboratory", "start_laboratory", "update_laboratory", "close_laboratory");
        var lab = ui.LABscreen = new GameUi._LABscreen();
        // victim_source starts inactive.
        lab.victim_source = Img("victim", p, White, 0, 0, false).gameObject;
        lab.victims_root = Obj("victims", p, 0, -40).transform;
        lab.root = Obj("lab_board", p, 0, 150).transform;
        lab.screen_no_targets = Txt("no_targets", lab.root, 0, 0, "RESCUE MORE VICTIMS").gameObject;
        lab.screen_LVLblock = Obj("level_blocked", lab.root);
        lab.lvl_block_lable = Txt("blocked_level", lab.screen_LVLblock.transform, 0, 20);
        lab.lvl_block_count = Txt("blocked_count", lab.screen_LVLblock.transform, 0, -20);
        lab.lvl_block_bar = Img("blocked_bar", lab.screen_LVLblock.transform, Gold, 0, -40).transform;
        On(Btn("lab_back", p, -300, 220).onClick, ui, "previous_group");
    }

    static void Cinematic()
    {
        Transform p = Group("cinematic", "start_cinematic_planes", "update_cinematic_planes");
        // Two transparent images at y 250 and -250, top first.
        ui.cinematic_planes = new[] { Img("plane_top", p, new Color(0f, 0f, 0f, 0f), 0, 250), Img("plane_bottom", p, new Color(0f, 0f, 0f, 0f), 0, -250) };
    }

    static void DailyCalendar()
    {
        // daily_calendar wires start_daily_cal on start, cal_check_new_daily on update and
        // clear_daily_cal on end.
        Transform p = Group("daily_calendar", "start_daily_cal", "cal_check_new_daily", "clear_daily_cal");
        var cal = ui.daily_cal = new GameUi._daily_cal();
        // DAYS starts empty.
        cal.DAYS = new List<GameObject>();
        cal.root = Obj("days", p, 0, 0).transform;
        // cell: Image and Button; children 0 day number, 1 completed mark, 2 today's unfinished mark
        Button day = Btn("day", p, 0, 0, false);
        day.GetComponent<Image>().color = White;
        Txt("number", day.transform);
        Img("done", day.transform, Gold, 15, 15);
        Img("open", day.transform, Plate, 15, 15);
        cal.day = day.gameObject;
        cal.cur_daily_im = Img("cur_daily_frame", p, Gold, 0, 0, false).gameObject;
        cal.Month_year = Txt("month_year", p, 0, 150);
        cal.prevM = Btn("prevM", p, -150, 150);
        On(cal.prevM.onClick, ui, "change_daily_cal", -1);
        cal.nextM = Btn("nextM", p, 150, 150);
        On(cal.nextM.onClick, ui, "change_daily_cal", 1);
        On(Btn("calendar_back", p, -300, 220).onClick, ui, "previous_group");
    }

    static void FinDaily()
    {
        // take_coins and daily_menu share position (0, -60).
        Transform p = Group("fin_daily_screen", "start_fin_daily_screen");
        ui.fin_daily_complete_txt = Txt("daily_complete_text", p, 0, 150);
        ui.fin_daily_take_coins = Btn("take_coins", p, 0, -60);
        // The reward Text inside take_coins is passed to print_daily_reward.
        On(GroupOf(p).start_event, ui, "print_daily_reward", Txt("daily_reward", ui.fin_daily_take_coins.transform));
        // Taking coins runs add_fin_daily_coins, fin_daily and goto_main_menu in that order;
        // daily_menu runs the last two without the coins.
        On(ui.fin_daily_take_coins.onClick, typeof(player), "add_fin_daily_coins");
        On(ui.fin_daily_take_coins.onClick, typeof(GameController), "fin_daily");
        On(ui.fin_daily_take_coins.onClick, typeof(GameController), "goto_main_menu");
        ui.fin_daily_goto_menu = Btn("daily_menu", p, 0, -60);
        On(ui.fin_daily_goto_menu.onClick, typeof(GameController), "fin_daily");
        On(ui.fin_daily_goto_menu.onClick, typeof(GameController), "goto_main_menu");
    }

    static void PurchaseNoAds()
    {
        // purchase_noADS wires start_unlock_CP_screen on its start event.
        Transform p = Popup("purchase_noADS", q => { }, "start_unlock_CP_screen");
        var u = ui.unlock_CP_screen = new GameUi._unlock_CP_screen();
        Button buy = Btn("buy_unlock_cp", p, 0, 20);
        // Purchase receives the product name unlock_checkpoints as its argument.
        On(buy.onClick, typeof(Purchaser), "Purchase", "unlock_checkpoints");
        u.cost_text = Txt("unlock_cp_cost", buy.transform);
        Button restore = Btn("restore", p, 0, -60);
        On(restore.onClick, typeof(Purchaser), "RestorePurchases");
        u.restore = restore.gameObject;
        On(Btn("noads_back", p, 0, -140).onClick, ui, "previous_group");
    }

    static void Settings()
    {
        // The start event runs start_sets_screen, then start_controls, then print_version with the
        // version Text.
        Transform p = Group("settings", "start_sets_screen");
        nui_group g = GroupOf(p);
        On(g.start_event, ui, "start_controls");
        On(g.start_event, ui, "print_version", Txt("version", p, 250, -230));
        var s = ui.sets_screen = new GameUi._sets_screen();
        Button unlock = Btn("unlock_checkpoints", p, -100, 180);
        On(unlock.onClick, ui, "show_group", "purchase_noADS");
        s.unlock_checkpoints = unlock.gameObject;
        Button restore = Btn("restore_purchases", p, 100, 180);
        On(restore.onClick, typeof(Purchaser), "RestorePurchases");
        s.restore_purchases = restore.gameObject;
        Button sound = Btn("sound", p, -100, 100);
        On(sound.onClick, ui, "switch_sound");
        s.sound_on = Img("sound_on", sound.transform, White).gameObject;
        s.sound_off = Img("sound_off", sound.transform, Black).gameObject;
        Button music = Btn("music", p, 100, 100);
        On(music.onClick, ui, "switch_music");
        s.music_on = Img("music_on", music.transform, White).gameObject;
        s.music_off = Img("music_off", music.transform, Black).gameObject;

        var c = ui.controls = new GameUi._controls();
        // Both control buttons play click_sound first, then pass false (swipe) or true (D-pad) to
        // enable_Dpad.
        c.swiper = Btn("swipe_control", p, -100, 20);
        On(c.swiper.onClick, ui, "click_sound");
        On(c.swiper.onClick, typeof(player), "enable_Dpad", false);
        c.Dpad = Btn("dpad_control", p, 100, 20);
        On(c.Dpad.onClick, ui, "click_sound");
        On(c.Dpad.onClick, typeof(player), "enable_Dpad", true);
        // flip runs click_sound, flip_screen_control_pos and start_controls in that order.
        Button flip = Btn("flip_controls", p, -100, -60);
        On(flip.onClick, ui, "click_sound");
        On(flip.onClick, ui, "flip_screen_control_pos");
        On(flip.onClick, ui, "start_controls");
        // The cast holds because Obj always creates a RectTransform.
        c.flip_c = (RectTransform)Obj("flip_icon", flip.transform).transform;
        Button lockB = Btn("lock_orientation", p, 100, -60);
        On(lockB.onClick, ui, "click_sound");
        On(lockB.onClick, typeof(player), "switch_hold_screen_orintation");
        c.lock_btn = lockB.GetComponent<Image>();
        c.lock_orientation = Img("locked_icon", lockB.transform, White).gameObject;
        c.unlock_orientation = Img("unlocked_icon", lockB.transform, White).gameObject;
        // Orange marks the locked state and the Plate colour the unlocked one.
        c.lock_color = new Color(1f, 0.6f, 0.2f, 1f);
        c.unlock_color = Plate;

        On(Btn("rate_us", p, -150, -140).onClick, typeof(links), "open_rate_game");
        On(Btn("studio_site", p, 0, -140).onClick, typeof(links), "open_quavevan_games_site");
        On(Btn("twitter", p, 150, -140).onClick, typeof(links), "open_quavevan_games_twitter");
        On(Btn("reset_game", p, -150, -220).onClick, typeof(player), "reset_game");
        On(Btn("settings_back", p, -300, 220).onClick, ui, "previous_group");

        // debug panel; the checkpoint unlock is the store's alone, so debug.switch_unlock_CP has no button here
        Transform dbg = Obj("debug_panel", p, 300, 0).transform;
        // The debug panel holds two buttons at x 300.
        On(Btn("debug_screen", dbg, 0, 0).onClick, typeof(debug), "set_debug_screen");
        On(Btn("screenshot", dbg, 0, -60).onClick, typeof(make_screenshot), "TakeHiResShot");
    }

    static void Cutscene()
    {
        // cutscene_01 wires no GameUi method to its events.
        Transform p = Group("cutscene_01");
        nui_group g = GroupOf(p);
        // the cutscene object itself is the element, so each Show re-enables it after it switched itself off
        GameObject cs = Obj("cutscene", g.transform, 0, 0, false);
        g.nui_elements.Add(cs);
        // fin_event starts empty and is filled once the three scenes exist.
        cutscene c = cs.AddComponent<cutscene>();
        c.fin_event = new UnityEvent();
        Img("frame", cs.transform, Black);
        // Scenes are named scene_1 to scene_3, each with one Animator state named like itself
        // lasting 1.5 s.
        for (int i = 1; i <= 3; i++)
        {
            GameObject sc = Obj("scene_" + i, cs.transform);
            Img("picture", sc.transform, White);
            Animator a = sc.AddComponent<Animator>();
            a.stateLengths["scene_" + i] = 1.5f;
            cutscene_set set = sc.AddComponent<cutscene_set>();
            set.autoplay_next = i < 3; // the last picture waits for a tap
            // Only scene_2 gets an audio cue, a one-second clip named cutscene_02.
            if (i == 2) set.AudioCue = new AudioClip("cutscene_02", 1f);
        }
        // On finishing, the cutscene runs enable_tutor_move(false), show_group with an empty name
        // and add_EV_level_01_start in that order.
        On(c.fin_event, c, "enable_tutor_move", false);
        On(c.fin_event, ui, "show_group", "");
        On(c.fin_event, typeof(events), "add_EV_level_01_start");
    }

    static void Overlays(Transform canvas)
    {
        // All three tutors start inactive under the canvas itself, outside any group.
        ui.tutor_move = Tutor("tutor_move", canvas, tutor._typ.move).gameObject;
        ui.tutor_attak = Tutor("tutor_attak", canvas, tutor._typ.attack).gameObject;
        ui.tutor_item = Tutor("tutor_item", canvas, tutor._typ.item);
        // GetChild(0).GetChild(0) on an item button is the selected sprite inside its count Text.
        ui.tutor_item.target_gren = ui.it_grenade.transform.GetChild(0).GetChild(0);
        ui.tutor_item.target_jet = ui.it_jetpack.transform.GetChild(0).GetChild(0);
        // target starts as the grenade sprite.
        ui.tutor_item.target = ui.tutor_item.target_gren;

        // The tap prompt starts fully transparent.
        ui.cutscene_hend_im = Img("tap_prompt", canvas, new Color(1f, 1f, 1f, 0f), 250, -200);
        ui.cutscene_hend = ui.cutscene_hend_im.gameObject;
        ui.debug_txt = Txt("debug_text", canvas, -300, 0);

        var post = ui.post = new GameUi.PostScreen();
        Transform root = Obj("post", canvas).transform;
        post.black = Img("black", root, Black);
        // The parachutist starts inactive and offset from centre; wind, wait and glow also start
        // inactive, while black starts active.
        post.parachutist = Obj("parachutist", root, -15, 35, false);
        Img("parachute", post.parachutist.transform, White, 0, 30);
        Img("parachutist_hero", post.parachutist.transform, White);
        post.wind = Img("wind", root, White, 0, 0, false).gameObject;
        post.wait = Obj("wait", root, 0, 0, false);
        post.wait.AddComponent<wait_purchaise>();
        Img("wait_spinner", post.wait.transform, White);
        post.glow = Img("glow", root, White, 0, 0, false);
        post.glow.gameObject.AddComponent<glow_post>();
    }

    static tutor Tutor(string name, Transform parent, tutor._typ kind)
    {
        // Each tutor starts inactive with a transparent hand; only the item kind gets a focus
        // image and only the move kind a ParticleSystem.
        tutor t = Obj(name, parent, 0, 0, false).AddComponent<tutor>();
        t.Kind = kind;
        t.root = Obj("root", t.transform).transform;
        t.hendIM = Img("hand", t.root, new Color(1f, 1f, 1f, 0f));
        t.hend = t.hendIM.transform;
        if (kind == tutor._typ.item) t.focusIM = Img("focus", t.root, new Color(1f, 1f, 1f, 0f));
        if (kind == tutor._typ.move) t.Sparks = Obj("sparks", t.root).AddComponent<ParticleSystem>();
        return t;
    }
}

/// <summary>Names the calendar's day cells after the day they show (day_13), so that `press day_13` finds one.</summary>
public class CalendarDayNames : MonoBehaviour
{
    /// <summary>
    /// Set by Build right after AddComponent; daily_cal must be filled before the first LateUpdate.
    /// </summary>
    internal GameUi ui;

    /// <summary>
    /// Runs each frame so names follow the calendar whenever its cells change.
    /// </summary>
    void LateUpdate()
    {
        List<GameObject> days = ui.daily_cal.DAYS;
        for (int i = 0; i < days.Count; i++)
        {
            // An active cell whose first child reads 13 becomes day_13; an inactive cell at index
            // 4 becomes day_cell_4.
            string name = days[i].activeSelf ? "day_" + days[i].transform.GetChild(0).GetComponent<Text>().text : "day_cell_" + i;
            // Comparing first means a name is only assigned when it changes.
            if (days[i].name != name) days[i].name = name;
        }
    }
}
