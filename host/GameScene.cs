// Scenes "GAME" and "loading" built in code, holding the objects and Inspector values the Unity scenes hold.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Builds the two scenes object by object; the order in which Build creates components matters,
/// because a component's Awake runs when it is added and reads what was created before it.
/// </summary>
public static class GameScene
{
    /// <summary>set_fps.print_fps as the Inspector sets it before play (the host's --fps option).</summary>
    internal static bool PrintFps;

    // Names the code passes to add_effect; names set on prefabs are added while building.
    static readonly string[] EffectNames = {
        "add_checkpoint", "add_coin", "add_grenade", "add_health", "add_jetpack", "add_plus", "add_shotgun",
        "add_shotgun_powerUP", "bang", "bang_glow", "bang_small", "bang_trail", "bang_wave", "bloob_trail",
        "blue_alarm", "blue_question", "boss1_add_child", "box_pieces", "burning", "burning_glow",
        "burning_place_fire", "crack_wall_pieces", "dead_effect", "dust", "dust_floor", "energy", "gilz", "glow",
        "hero_shoot", "hero_shoot2", "hr2_bones", "jelly_bloob", "kill_blob", "kill_blob_big", "red_alarm", "success"
    };

    // Names the code passes to play_sound / play_sound_volume; step_1..step_6 come from "step_" + Random.Range(1,7).
    static readonly string[] SoundNames = {
        "bang", "bloob_fall", "bloob_fotstep", "burning_place_start", "burning_start", "click", "copter_start",
        "copter_turn_up", "daily_close", "daily_pump", "earthsquake", "energy", "fin_lvl", "gate_close", "gate_open",
        "get_checkpoint", "ground_break", "hit_body", "hr2_link_hit", "item_jetpack", "jelly_alarm",
        "jelly_wave_start", "jetpack", "jetpack_charging", "load_gun", "move_obj", "open_new_stuff", "shotgun_fire",
        "shotgun_fire_pup", "smoke_bomb_start", "step_1", "step_2", "step_3", "step_4", "step_5", "step_6",
        "throwing", "victim_find_target", "wall_break"
    };

    /// <summary>
    /// Creates every object of the game scene, fills GameController's fields and its shares table
    /// with them, then wires the rewarded ads, store products and menu layout; UiBuilder runs only
    /// after every object its buttons call exists.
    /// </summary>
    public static void Build()
    {
        // GameController first: its Awake sets the statics every other script reads.
        var gc = Add<GameController>(new GameObject("GameController"));

        var camRoot = new GameObject("CamRoot").transform;
        var camGo = Child(camRoot, "Main Camera");
        camGo.tag = "MainCamera";
        // The camera sits 25 units up pitched 90° to look straight down; with orthographic size 6
        // it shows 12 world units top to bottom, and GameHost.Tap projects cells through it as the
        // main camera.
        camGo.transform.localPosition = new Vector3(0, 25, 0);
        camGo.transform.localEulerAngles = new Vector3(90, 0, 0);
        var cam = camGo.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 6f;
        var fps = Add<set_fps>(camGo);
        Add<make_screenshot>(camGo);

        var ed = Add<_editor>(new GameObject("_editor"));
        var cursor = Child(ed.transform, "cursor");
        ed.cursor = cursor.transform;
        ed.cursorMR = Renderer(cursor, "cursor");
        ed.CamRoot = camRoot;
        ed.cam = cam;
        var holder = new GameObject("prefabs");
        // The holder is inactive, so the prefabs built under it stay inactive in the hierarchy and
        // are not part of the live level; _editor gets them as its object list.
        holder.SetActive(false);
        List<GameObject> prefabs = Prefabs.Build(holder.transform);
        ed.objects = prefabs.ToArray();

        var js = Add<joystick>(new GameObject("joystick", typeof(RectTransform)));
        js.stick = Child(js.transform, "stick", true).transform;
        js.temp_helper = Child(js.transform, "temp_helper", true).transform;
        // GameHost.Swipe steps the stick by three quarters of this value, 15 units per frame.
        js.arrow_trashold = 20f;
        // The D-pad lives under the joystick, which holds it in Dpad; its circle and light each
        // get an Image.
        var dpad = Add<DPadInput>(Child(js.transform, "DPad", true));
        dpad.dpad_circle = Child(dpad.transform, "dpad_circle", true).transform;
        dpad.dpad_circle.gameObject.AddComponent<Image>();
        dpad.dpad_light = Child(dpad.transform, "dpad_light", true).transform;
        dpad.dpad_light.gameObject.AddComponent<Image>();
        js.Dpad = dpad;

        // events before GameUi: events.Update reads GameUi.confirm before GameUi.Update counts it down, so _confirm(1) is seen.
        var ev = Add<events>(new GameObject("events"));

        // GameUi wakes here; UiBuilder fills it below, once the objects its buttons call exist.
        var uiGo = new GameObject("GameUi", typeof(RectTransform));

        var dbg = Add<debug>(new GameObject("debug"));
        dbg.TXT = Child(dbg.transform, "debug_txt", true).AddComponent<Text>();
        dbg.TXT.text = "";

        // player before save_load: player.Awake encodes coins, save_load.Awake then loads the saved values.
        var pl = Add<player>(new GameObject("player"));
        // Levels.Names may be null; an empty array then gives one empty level group below.
        string[] levelNames = Levels.Names ?? new string[0];
        pl.coins = 0;
        pl.checkpoint_cost = 3;
        pl.ad_rewarded_cost = 7;
        pl.fin_daily_cost = 13;
        pl.cur_hero = 0;
        pl.cur_level = 1;
        pl.cur_levels_group = 0;
        pl.MAX_LIFE = 2;
        pl.enable_sound = true;
        pl.enable_music = true;
        pl.version = "0.1";
        // The daily level opens after level 3 when more than three levels exist, otherwise after
        // one less than the count but at least 1: 7 levels give 3, 3 levels give 2, 0 or 1 give 1.
        pl.daily_open_after_level = levelNames.Length > 3 ? 3 : Math.Max(1, levelNames.Length - 1);
        pl._FirstDailyDate = "01/23/2017";
        pl.start_from_first_lvl = true;

        var ads = Add<my_UnityAds>(new GameObject("my_UnityAds"));
        ads.testMode = true;
        var admob = Add<AdMobAds>(new GameObject("AdMobAds"));
        admob.interstitial_android = "interstitial-android-test";
        admob.interstitial_ios = "interstitial-ios-test";
        // Both ad cooldown values are set to 2.
        admob.show_culldown = 2;
        admob.max_culldown = 2;
        var sl = Add<save_load>(new GameObject("save_load"));
        var lnk = Add<links>(new GameObject("links"));
        var iap = Add<Purchaser>(new GameObject("Purchaser"));
        var analytics = Add<analytic>(new GameObject("analytic"));

        GameUi ui = UiBuilder.Build(uiGo);

        // GameController's fields.
        gc.cur_font = new Font("Arial");
        // The listed names and those carried by prefab fields are merged into sets, so a name
        // found in both places makes one pool entry or clip.
        var effects = new HashSet<string>(EffectNames);
        var sounds = new HashSet<string>(SoundNames);
        CollectNames(prefabs, effects, sounds);

        var pool = new GameObject("effects_pool").transform;
        // One child with a ParticleSystem per effect name, created in sorted order so the pool is
        // the same every run whatever order the set enumerates.
        foreach (string name in Sorted(effects)) Child(pool, name).AddComponent<ParticleSystem>();
        gc.effects_pool = pool;

        var audioGo = new GameObject("audio");
        gc.audio.Asource = new AudioSource[8];
        // Eight one-shot sources on one object, plus a separate looping ambient source.
        for (int i = 0; i < gc.audio.Asource.Length; i++) gc.audio.Asource[i] = audioGo.AddComponent<AudioSource>();
        gc.audio.ambient = Child(audioGo.transform, "ambient").AddComponent<AudioSource>();
        gc.audio.ambient.loop = true;
        // Ambient music starts silent; its fade is what GameHost.RunFrames watches through the
        // ambient volume.
        gc.audio.ambient.volume = 0f;
        gc.audio.max_ambient_volume = 1f;
        // Clip lengths come from ClipLength, so longer sounds hold the game for as long as it
        // waits on them.
        foreach (string name in Sorted(sounds)) gc.audio.Aclip.Add(new AudioClip(name, ClipLength(name)));

        gc.curves = Curves();

        var themeMats = new color_theme.ThemeMaterials {
            water = new Material("water"), reflect = new Material("reflect"), holes_line = new Material("holes_line"),
            holes_ground = new Material("holes_ground"), Wall1Material = new Material("wall1"), Wall2Material = new Material("wall2"),
            Wall3Material = new Material("wall3"), Wall4Material = new Material("wall4"), hider = new Material("hider"),
            back = new Material("back"), grid = new Material("grid"), shadow = new Material("shadow"),
            borders = new Material("borders"), menu_reflect = new Material("menu_reflect"), menu_water_line = new Material("menu_water_line")
        };
        var themes = new GameObject("color_themes").transform;
        // The menu has its own theme; color_themes holds the three level themes, and all four
        // share one ThemeMaterials instance.
        gc.level.Menu_theme = Theme(themes, "theme_menu", themeMats, "ambient_menu", false,
            new Color(0.2f, 0.5f, 0.8f), new Color(0.35f, 0.6f, 0.75f), new Color(0.9f, 0.85f, 0.7f));
        gc.color_themes = new[] {
            Theme(themes, "theme_day", themeMats, "ambient_day", false, new Color(0.2f, 0.55f, 0.85f), new Color(0.55f, 0.5f, 0.45f), new Color(0.85f, 0.8f, 0.65f)),
            Theme(themes, "theme_rain", themeMats, "ambient_rain", true, new Color(0.15f, 0.35f, 0.55f), new Color(0.4f, 0.42f, 0.45f), new Color(0.55f, 0.6f, 0.6f)),
            Theme(themes, "theme_night", themeMats, "ambient_night", false, new Color(0.1f, 0.15f, 0.35f), new Color(0.3f, 0.3f, 0.4f), new Color(0.3f, 0.3f, 0.45f)),
        };

        var borders = new GameObject("level_borders").transform;
        // The four borders differ only in their rotation about z: 90, 270, 0 and 180 degrees.
        gc.level.border_L = Border(borders, "border_L", themeMats.borders, new Vector3(0, 0, 90));
        gc.level.border_R = Border(borders, "border_R", themeMats.borders, new Vector3(0, 0, 270));
        gc.level.border_U = Border(borders, "border_U", themeMats.borders, new Vector3(0, 0, 0));
        gc.level.border_D = Border(borders, "border_D", themeMats.borders, new Vector3(0, 0, 180));
        gc.level.start_from_menu = true;

        // Shared objects are built inactive or silent: the copter, the jelly wave and the rain are
        // hidden, and the copter loop starts at volume 0.
        gc.share_objs.copter_big = CopterBig(themeMats.shadow);
        gc.share_objs.jelly_wave = JellyWave();
        var rain = new GameObject("rain");
        Child(rain.transform, "drops").AddComponent<ParticleSystem>();
        rain.SetActive(false);
        gc.share_objs.rain = rain;
        var loop = Child(audioGo.transform, "copter_loop").AddComponent<AudioSource>();
        loop.clip = new AudioClip("copter_loop", 2f);
        loop.loop = true;
        loop.volume = 0f;
        gc.share_objs.copter_loop = loop;
        var water = new GameObject("menu_water");
        water.transform.position = new Vector3(0, -0.5f, 0);
        Renderer(water, themeMats.menu_reflect);
        Renderer(Child(water.transform, "water_line"), themeMats.menu_water_line);
        gc.share_objs.menu_water = water;

        // CHARS has to be set before the product loop below, which makes one product per hero
        // after the first.
        gc.CHARS = Chars();
        gc.levels_group = LevelGroups(levelNames);

        // The shares table references every component built above.
        gc.shares.GAME = gc;
        gc.shares.CamRoot = camRoot;
        gc.shares.ed = ed;
        gc.shares.JS = js;
        gc.shares.EV = ev;
        gc.shares.Cam = cam;
        gc.shares.NUI = ui;
        gc.shares.DBG = dbg;
        gc.shares.PL = pl;
        gc.shares.Uads = ads;
        gc.shares.AdMob = admob;
        gc.shares.SL = sl;
        gc.shares.LINKS = lnk;
        gc.shares.IAP = iap;
        gc.shares.ANAL = analytics;
        gc.shares.SFPS = fps;

        // Rewarded ads: one per reward the UI offers (show_rewarded("coins" | "checkpoint" | "continue_daily")).
        var coins = Rewarded("coins");
        // Both the PC path and a finished ad give the same reward and analytics event.
        foreach (var e in new[] { coins.if_pc, coins.if_finished }) {
            e.AddPersistentListener(pl, "add_rewarded_coins");
            e.AddPersistentListener(analytics, "ad_rewarded", "coins");
        }
        var checkpoint = Rewarded("checkpoint");
        foreach (var e in new[] { checkpoint.if_pc, checkpoint.if_finished }) {
            e.AddPersistentListener(pl, "add_checkpoint");
            e.AddPersistentListener(pl, "set_checkpoint");
            e.AddPersistentListener(ui, "show_group", "game_level");
            e.AddPersistentListener(analytics, "ad_rewarded", "checkpoint");
        }
        var daily = Rewarded("continue_daily");
        foreach (var e in new[] { daily.if_pc, daily.if_finished }) {
            e.AddPersistentListener(gc, "hero_continue_daily");
            e.AddPersistentListener(analytics, "ad_rewarded", "continue_daily");
        }
        // A daily continue ad that is not ready, skipped or failed sends the player to the dead
        // screen.
        foreach (var e in new[] { daily.if_not_ready, daily.if_skipped, daily.if_failed })
            e.AddPersistentListener(ui, "show_group", "dead_screen");
        ads.rewardeds = new[] { coins, checkpoint, daily };

        // Products: index 0 is the checkpoint unlock (GameUi reads products[0].cost), then products[N] = "char_NN"
        // for hero N (GameUi reads products[cur_shown].cost; hero 0 is free).
        var products = new List<Purchaser._products_id>();
        var unlock = Product("unlock_checkpoints");
        unlock.OnSuccess.AddPersistentListener(pl, "purchase_unlock_checkpoints");
        products.Add(unlock);
        // With the six heroes from Chars this adds char_01 to char_05, so products has six entries
        // and products[n] belongs to hero n.
        for (int n = 1; n < gc.CHARS.Length; n++) {
            var p = Product("char_" + n.ToString("00"));
            p.OnSuccess.AddPersistentListener(pl, "purchase_char", n);
            products.Add(p);
        }
        // Purchased in GameHost checks these OnSuccess listeners to refuse store-only calls.
        iap.products = products.ToArray();
        // A purchase or restore that ends (failed, cancelled or restored) takes the wait screen away and leaves the
        // player on the screen it was asked from (Purchase opens no screen; the success events navigate themselves).
        // RestorePurchases without a store calls fail_action and leaves the wait screen up: this takes it away.
        foreach (var e in new[] { iap.fail_action, iap.cancel_action, iap.fail_purchase, iap.restore_action, iap.restore_fail_action })
            e.AddPersistentListener(ui.post.wait, "SetActive", false);

        // set_fps: its counter text and the main menu layout it arranges for the screen's aspect.
        var overlay = new GameObject("overlay", typeof(RectTransform));
        // Counter text goes on a separate overlay object, outside the menu's layout.
        fps.fps = 60;
        fps.print_fps = PrintFps;
        fps.FpsText = Child(overlay.transform, "FpsText", true).AddComponent<Text>();
        // The menu's own panel, its levels and other blocks and its title, as the menu screen holds them.
        Transform menu = MainMenuGroup(ui);
        Transform panel = menu.Find("main_menu_panel");
        // Each lookup names a child that UiBuilder created under the menu panel.
        fps.MAIN.main = (RectTransform)panel;
        fps.MAIN.levels = (RectTransform)panel.Find("levels");
        fps.MAIN.other = (RectTransform)panel.Find("other");
        fps.MAIN.GAMELABLE = panel.Find("game_title").gameObject;
        // The scale curve rises from 0.8 at key 0.5 to 0.9 at 1 and 1.0 at 1.78, then stays flat
        // at 1 up to 2.4.
        fps.MAIN.scale = new AnimationCurve(new Keyframe(0.5f, 0.8f), new Keyframe(1f, 0.9f), new Keyframe(1.78f, 1f), new Keyframe(2.4f, 1f));

        // Hr2Promo accepts a null menu and group and then builds the banner detached and inactive.
        Hr2Promo(menu, menu != null ? menu.GetComponent<nui_group>() : null);
    }

    static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    static GameObject Child(Transform parent, string name, bool rect = false)
    {
        var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // SetParent with false keeps the new object's local position, rotation and scale rather
        // than its world values.
        go.transform.SetParent(parent, false);
        return go;
    }

    static MeshRenderer Renderer(GameObject go, string material)
    {
        return Renderer(go, new Material(material));
    }

    static MeshRenderer Renderer(GameObject go, Material material)
    {
        var mr = go.AddComponent<MeshRenderer>();
        mr.sharedMaterial = material;
        return mr;
    }

    /// <summary>
    /// Ordinal sorting gives an order that does not depend on the set or on the culture.
    /// </summary>
    static IEnumerable<string> Sorted(HashSet<string> names)
    {
        var list = new List<string>(names);
        list.Sort(StringComparer.Ordinal);
        return list;
    }

    static void AddName(HashSet<string> set, string name)
    {
        // Null or empty names from prefab fields are skipped.
        if (!string.IsNullOrEmpty(name)) set.Add(name);
    }

    // Effect and sound names that prefabs carry in their fields (dead effects, enemy attacks, boss and item sounds).
    static void CollectNames(List<GameObject> prefabs, HashSet<string> effects, HashSet<string> sounds)
    {
        // GetComponentsInChildren with true includes inactive children, which all the prefabs are
        // under their inactive holder.
        foreach (GameObject p in prefabs) {
            if (!p) continue;
            foreach (LevelObject o in p.GetComponentsInChildren<LevelObject>(true)) {
                AddName(effects, o.dead_effect);
                AddName(sounds, o.dead_effect_sound);
            }
            foreach (Enemy e in p.GetComponentsInChildren<Enemy>(true))
                if (e.anim != null) {
                    AddName(effects, e.anim.attak_effect);
                    AddName(sounds, e.anim.attack_sound);
                }
            foreach (boss b in p.GetComponentsInChildren<boss>(true))
                if (b.sounds != null)
                    foreach (string s in new[] { b.sounds.start, b.sounds.attack, b.sounds.attack2, b.sounds.start_dead, b.sounds.end_dead })
                        AddName(sounds, s);
            foreach (PlayerController h in p.GetComponentsInChildren<PlayerController>(true))
                if (h.items != null)
                    foreach (PlayerController.HeroItem item in h.items) {
                        AddName(sounds, item.sound);
                        AddName(sounds, item.select_sound);
                    }
        }
    }

    static float ClipLength(string name)
    {
        // Sounds not listed last 0.5 s.
        switch (name) {
            case "fin_lvl": case "open_new_stuff": case "earthsquake": case "copter_start": case "daily_pump": return 2f;
            case "jelly_wave_start": case "copter_turn_up": case "burning_place_start": return 1.5f;
            default: return 0.5f;
        }
    }

    static GameController._curves Curves()
    {
        var ease = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        // phase_go reuses the ease curve instance; each other curve is its own object.
        return new GameController._curves {
            phase_go = ease,
            phase_go_ene = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)),
            phase_veloc = new AnimationCurve(new Keyframe(0f, 0f, 2f, 2f), new Keyframe(1f, 1f)),
            phase_obj_from_box = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)),
            copter_evacuation_x = new AnimationCurve(new Keyframe(0f, -12f), new Keyframe(1f, 0f), new Keyframe(2f, 0f), new Keyframe(3.2f, 12f)),
            copter_evacuation_z = new AnimationCurve(new Keyframe(0f, 10f), new Keyframe(1f, 2f), new Keyframe(2f, 2f), new Keyframe(3.2f, 14f)),
            sucker_jump = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)),
            jetpack = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 2f), new Keyframe(1f, 0f)),
            show_ene = new AnimationCurve(new Keyframe(0f, 8f), new Keyframe(0.5f, 0f), new Keyframe(0.7f, 0.3f), new Keyframe(0.9f, 0f), new Keyframe(1f, 0f)),
            NUIgroup_scx = new AnimationCurve(new Keyframe(0f, 0.5f), new Keyframe(0.7f, 1.1f), new Keyframe(1f, 1f)),
            NUIgroup_scy = new AnimationCurve(new Keyframe(0f, 0.3f), new Keyframe(0.6f, 1.15f), new Keyframe(1f, 1f)),
            NUIgroup_scx_end = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.75f, 0.8f), new Keyframe(1f, 1f)),
            NUIgroup_scy_end = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.75f, 0.7f), new Keyframe(1f, 1f)),
            copter_rope = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)),
        };
    }

    static color_theme Theme(Transform parent, string name, color_theme.ThemeMaterials mats, string ambient, bool rain,
        Color water, Color wall, Color back)
    {
        // Derived colours, traced for the day theme: reflect is water + 0.2 per channel at alpha
        // 0.6, so (0.2, 0.55, 0.85) gives (0.4, 0.75, 1.05); ground is wall × 0.6 at alpha 1.
        var t = Add<color_theme>(Child(parent, name));
        t.Materials = mats;
        t.holes.water_color = water;
        t.holes.reflect_color = new Color(water.r + 0.2f, water.g + 0.2f, water.b + 0.2f, 0.6f);
        t.holes.line_color = new Color(1f, 1f, 1f, 0.5f);
        t.holes.ground_color = new Color(wall.r * 0.6f, wall.g * 0.6f, wall.b * 0.6f, 1f);
        t.walls.Wall1Color = wall;
        // Color × float scales alpha too, so walls 2 to 4 get alpha 0.9, 0.8 and 0.7 when the wall
        // colour's alpha is 1.
        t.walls.Wall2Color = wall * 0.9f;
        t.walls.Wall3Color = wall * 0.8f;
        t.walls.Wall4Color = wall * 0.7f;
        t.back.back = back;
        // The grid is the background darkened to 0.9 at alpha 0.3.
        t.back.grid = new Color(back.r * 0.9f, back.g * 0.9f, back.b * 0.9f, 0.3f);
        t.ambient = new AudioClip(ambient, 30f);
        t.shadows = new Color(0.4f, 0.3f, 0.3f, 0.5f);
        t.menu_water_line = new Color(1f, 1f, 1f, 0.8f);
        // Rain themes play their 30 s ambient clip at 0.8 volume, the others at 1.
        t.ambient_volume = rain ? 0.8f : 1f;
        t.rain = rain;
        return t;
    }

    static Transform Border(Transform parent, string name, Material mat, Vector3 euler)
    {
        var go = Child(parent, name);
        // The rotation sits on the border object and the renderer on its "line" child, so the line
        // turns with it.
        go.transform.localEulerAngles = euler;
        Renderer(Child(go.transform, "line"), mat);
        return go.transform;
    }

    // The evacuation copter: child 0 is its body (turned by the events), rope_root holds the rope nodes;
    // EV_start_evacuation hangs riders on nodes 6 down to 1, and each node's child 0 is its rope segment.
    static Transform CopterBig(Material shadow)
    {
        var go = new GameObject("copter_big");
        var copter = Add<copter_big>(go);
        var body = Child(go.transform, "body");
        body.transform.localEulerAngles = new Vector3(90, 0, 0);
        Renderer(body, "copter_big");
        var rotor = Child(body.transform, "rotor");
        Renderer(rotor, "copter_rotor");
        Add<auto_transform>(rotor).az_speed = 720f;
        Renderer(Child(go.transform, "shadow"), shadow);
        var rope = Child(go.transform, "rope_root");
        copter.rope_root = rope;
        // Eight nodes hang at height 2.5, spaced 0.7 back along z: node_0 at z 0, node_7 at z
        // −4.9.
        for (int i = 0; i < 8; i++) {
            var node = Child(rope.transform, "node_" + i);
            node.transform.localPosition = new Vector3(0, 2.5f, -i * 0.7f);
            Renderer(Child(node.transform, "segment"), "rope");
            copter.rope.Add(new copter_big.RopeNode { node = node.transform });
        }
        // Rope and copter both start inactive until an evacuation shows them.
        rope.SetActive(false);
        go.SetActive(false);
        return go.transform;
    }

    static GameObject JellyWave()
    {
        var go = new GameObject("jelly_wave");
        var wave = Add<jelly_wave>(go);
        var strips = new Transform[9];
        // Nine strips at x −4 to 4 (i − 4), one unit behind at z −1.
        for (int i = 0; i < strips.Length; i++) {
            var strip = Child(go.transform, "wave_" + i);
            strip.transform.localPosition = new Vector3(i - 4, 0, -1);
            Renderer(strip, "jelly_wave");
            strips[i] = strip.transform;
        }
        wave.waveChildren = strips;
        go.SetActive(false);
        return go;
    }

    static GameController._chars[] Chars()
    {
        var list = new List<GameController._chars>();
        // opened is true only for the first hero added, because list.Count is still 0 then.
        void Hero(string name, int cost, int health, int shotgun, int grenade, int jetpack, bool onlyPurchase = false, bool infinity = false)
        {
            var skin = new Material("skin_" + name);
            skin.mainTexture = new Texture2D(256, 256, TextureFormat.RGB24, false) { name = "tex_" + name };
            list.Add(new GameController._chars {
                name = name, skin = skin, cost = cost, opened = list.Count == 0, only_purchase = onlyPurchase,
                infinity_shotgun_powerUP = infinity, max_health = health, max_shotgun = shotgun, max_grenade = grenade, max_jetpack = jetpack
            });
        }
        // Arguments are cost, max health, shotgun, grenade and jetpack; rookie is free, and chief
        // alone is purchase-only with the infinite power-up.
        Hero("rookie", 0, 1, 1, 1, 1);
        Hero("medic", 30, 3, 1, 1, 1);
        Hero("gunner", 50, 2, 3, 1, 1);
        Hero("bomber", 70, 2, 1, 3, 1);
        Hero("rocketeer", 90, 2, 1, 1, 3);
        Hero("chief", 150, 3, 3, 3, 3, true, true);
        return list.ToArray();
    }

    // Level names in groups of six (of the code's 25 slots): lvl_1..lvl_6 in SECTOR 1, lvl_7 in SECTOR 2 (numbering
    // across groups), then an in_developing group so the group arrows can be tried. The last level of the first
    // group needs every victim of the levels before it (laboratory), level 2 asks for a rating.
    static GameController._levels_group[] LevelGroups(string[] names)
    {
        const int perGroup = 6;
        var groups = new List<GameController._levels_group>();
        var colors = new[] { new Color(0.95f, 0.6f, 0.2f), new Color(0.3f, 0.7f, 0.95f), new Color(0.6f, 0.6f, 0.6f) };
        // The loop runs at least once, so no level names still give one empty SECTOR 1; with 7
        // names it makes SECTOR 1 (six levels) and SECTOR 2 (lvl_7), and group colours alternate
        // between the first two.
        for (int start = 0; start < names.Length || groups.Count == 0; start += perGroup) {
            var g = Group("SECTOR " + (groups.Count + 1), colors[groups.Count % 2]);
            for (int i = 0; i < perGroup && start + i < names.Length; i++) g.levels[i] = names[start + i];
            groups.Add(g);
        }
        var first = groups[0];
        // The victim block and rating request apply only when the first group has at least three
        // levels: the block goes on its last level, the rating on index 1, the second level.
        int count = Math.Min(names.Length, perGroup);
        if (count >= 3) first.victim_block[count - 1] = Levels.VictimsBeforeBoss;
        if (count >= 3) first.rate_ask[1] = true;
        var dev = Group("SOON", colors[2]);
        dev.in_developing = true;
        groups.Add(dev);
        return groups.ToArray();
    }

    static GameController._levels_group Group(string name, Color color)
    {
        var g = Engine.Defaults(new GameController._levels_group());
        g.name = name;
        g.lable_color = color;
        // Every slot starts as an empty string, so unused slots after the last level are empty
        // rather than null.
        for (int i = 0; i < g.levels.Length; i++) g.levels[i] = "";
        return g;
    }

    static my_UnityAds._rewardeds Rewarded(string name)
    {
        var r = Engine.Defaults(new my_UnityAds._rewardeds());
        r.name = name;
        return r;
    }

    static Purchaser._products_id Product(string name)
    {
        var p = Engine.Defaults(new Purchaser._products_id());
        p.name = name;
        // The store ID is a fixed prefix plus the product name.
        p.ID = "com.example.rescue." + name;
        p.P_type = ProductType.NonConsumable;
        return p;
    }

    static Transform MainMenuGroup(GameUi ui)
    {
        // Null when the UI or its group root is missing, or no child named main_menu carries a
        // nui_group.
        if (ui == null || ui.nui_groups_root == null) return null;
        foreach (Transform t in ui.nui_groups_root)
            if (t.name == "main_menu" && t.GetComponent<nui_group>() != null) return t;
        return null;
    }

    // The promo banner of the main menu: a bike on a scrolling road dodging skulls; a tap opens its link.
    static void Hr2Promo(Transform menu, nui_group group)
    {
        // Without a menu the banner is built at the root and deactivated, keeping its references
        // filled.
        var go = menu != null ? Child(menu, "HR2_link", true) : new GameObject("HR2_link", typeof(RectTransform));
        var promo = Add<HR2_link>(go);
        promo.road = Renderer(Child(go.transform, "road", true), "hr2_road");
        promo.tap2play = Child(go.transform, "tap2play", true);
        promo.tap2play.AddComponent<Text>().text = "TAP TO PLAY";
        promo.bike = Child(go.transform, "bike", true).transform;
        promo.bike.localPosition = new Vector3(-45, 60, -8);
        Renderer(promo.bike.gameObject, "hr2_bike");
        promo.skull = Child(go.transform, "skull", true).transform;
        promo.skull.localPosition = new Vector3(105, 60, -8);
        promo.skullMR = Renderer(promo.skull.gameObject, "hr2_skull");
        promo.HR2_android_link = "https://play.google.com/store/apps/details?id=com.example.promo";
        promo.HR2_ios_link = "https://apps.apple.com/app/id0000000000";
        // A tap on the banner calls open_HR2_link through a persistent listener.
        go.AddComponent<Button>().onClick.AddPersistentListener(promo, "open_HR2_link");
        // Registering it in the group's elements makes it part of the main menu screen.
        if (group != null) group.nui_elements.Add(go);
        else go.SetActive(false);
    }
}

/// <summary>
/// Builds the splash scene: an orthographic main camera and a canvas with a white splash image.
/// </summary>
public static class LoadingScene
{
    // The splash: a white image whose alpha the loading script lowers before it loads "GAME".
    public static void Build()
    {
        var camGo = new GameObject("Main Camera");
        camGo.tag = "MainCamera";
        camGo.AddComponent<Camera>().orthographic = true;
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        var splash = new GameObject("splash", typeof(RectTransform));
        splash.transform.SetParent(canvas.transform, false);
        var image = splash.AddComponent<Image>();
        image.color = Color.white;
        // The loading script gets its defaults and then the splash image whose alpha it lowers;
        // fps is set to 60 as on set_fps.
        var ld = Engine.Defaults(new GameObject("loading").AddComponent<loading>());
        ld.fps = 60;
        ld.ProgressImage = image;
    }
}

