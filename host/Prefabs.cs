// Prefabs: every object the code instantiates or looks up by name, built as plain GameObjects under an inactive holder.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Registry that Build fills through two static collections, a name lookup and an insertion-ordered
/// list. Every creation helper goes through Prefab and parents under holder, so Build must set
/// holder before calling any helper.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Maps each prefab name to its root object. Prefab overwrites on a repeated name, so the last
    /// object built under that name wins here while order keeps both.
    /// </summary>
    static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();
    /// <summary>
    /// Roots in the order Build created them, which is the order of the list Build returns.
    /// </summary>
    static readonly List<GameObject> order = new List<GameObject>();
    /// <summary>
    /// Parent of every root that Prefab creates. Only Build assigns it.
    /// </summary>
    static Transform holder;

    /// <summary>The prefab of that name from the last Build, or null.</summary>
    public static GameObject Get(string name)
    {
        GameObject g;
        // Returns null both for an unknown name and before any Build. Because Build clears the
        // dictionary first, names from an earlier Build don't carry over.
        return built.TryGetValue(name, out g) ? g : null;
    }

    /// <summary>
    /// Rebuilds everything on each call. Objects that point at other prefabs are made after their
    /// targets (aims before enemies and hero, kraken before sucker, pickups and mops before
    /// rnd_obj), because Get inside Build only sees what already exists.
    /// </summary>
    public static List<GameObject> Build(Transform parent)
    {
        // Clearing first keeps a second Build from returning roots of the previous call; those old
        // GameObjects are not destroyed here.
        built.Clear();
        order.Clear();
        holder = parent;

        // Aims first: the hero and the enemies point at them.
        // Only the hero's aims take taps, so only their points have colliders.
        Aim aimShotgun = AimOf("aim_shotgun", Lines(3), false, false, true);
        Aim aimGrenade = AimOf("aim_grenade", Lines(2), true, false, true);
        Aim aimJetpack = AimOf("aim_jetpack", Lines(2), true, true, true);
        // Melee reaches one cell in each of the four directions and the spider three, neither with
        // colliders.
        Aim aimMelee = AimOf("aim_melee", Lines(1), false, false, false);
        Aim aimSpider = AimOf("aim_spider", Lines(3), false, false, false);
        // BossRing gives twelve single-cell chains, the cells around the 2x2 body.
        Aim aimBoss = AimOf("aim_boss1", BossRing(), false, false, false);

        // Ground and walls.
        Hole();
        // The plain wall has aim and block but no life flag, so the life value 1 is stored while
        // life_enable stays false.
        WallLike("wall", "aim block", 1);
        WallLike("wall_crack", "life aim block", 2);

        // Pickups: taken by the hero in check_Vto, blocking otherwise.
        Thing("coin", "coin", "veloc take", 1, false);
        // Like coin, every pickup has only the veloc and take flags, life 1, no UV animation, and
        // uses its prefab name as LevelObject name.
        Thing("health", "health", "veloc take", 1, false);
        Thing("grenade", "grenade", "veloc take", 1, false);
        Thing("jetpack", "jetpack", "veloc take", 1, false);
        Thing("shotgun", "shotgun", "veloc take", 1, false);
        Thing("shotgun_powerUP", "shotgun_powerUP", "veloc take", 1, false);

        // Crates and explosives.
        Thing("box", "box", "life move veloc burn aim block", 1, false).gameObject.AddComponent<Crate>();
        // iron_box is box without the life and burn flags; both get a Crate component.
        Thing("iron_box", "iron_box", "move veloc aim block", 1, false).gameObject.AddComponent<Crate>();
        // The bang flag sets bang_on_death; bang_tank has 2 life points and, unlike barrel,
        // neither move nor veloc.
        Thing("barrel", "barrel", "life move veloc burn aim block bang", 1, false);
        Thing("bang_tank", "bang_tank", "life burn aim block bang", 2, false);
        Thing("cactus", "cactus", "life burn aim block", 1, false);

        // Doors and gates.
        Thing("door", "door", "life block", 1, false);
        // door_break differs from door by the aim flag and by hero_hit_door, set on the
        // LevelObject Thing returns.
        Thing("door_break", "door_break", "life aim block", 1, false).hero_hit_door = true;
        // door_block only blocks: life is off, so its life of 1 is stored but disabled.
        Thing("door_block", "door_block", "block", 1, false);
        Gate();
        Thing("dummy", "dummy", "block", 1, false);

        // battery's Thing mesh child is child 0, handed to the battery component as B_meshT; the
        // component must be added after Thing made that child.
        LevelObject battery = Thing("battery", "battery", "move veloc block", 1, false);
        battery.gameObject.AddComponent<battery>().B_meshT = battery.transform.GetChild(0);

        // Floor objects (Fobj).
        Floor("battery_place", false);
        // charging_place and burning_place are the only animated floor objects, getting an
        // AnimatedUV in UvAnimator.
        Floor("charging_place", true);
        Floor("burning_place", true);
        Floor("broken_place", false);
        EvacuationPoint();
        CheckPoint();

        // Triggers, fog, daily parts.
        Trigger("trigger", false);
        // Only trigger_autodestroy gets a persistent listener on its trigger_event; the plain
        // trigger's event stays empty.
        Trigger("trigger_autodestroy", true);
        Hider();
        // dailypoint_place is a bare root carrying daily_point, with no renderer or child.
        Prefab("dailypoint_place").AddComponent<daily_point>();
        GameObject pump = Prefab("daily_pump");
        // The Animation component sits on daily_pump's only child, pump, not on the root.
        Go("pump", pump.transform).AddComponent<Animation>();
        Copter();

        // People.
        Victim();
        // kraken is kept so that sucker_morph below can point at its GameObject; patrol_range 0 is
        // set after Ene returns.
        Enemy kraken = Ene("kraken", 3, aimMelee, 2, false);
        kraken.patrol_range = 0;
        Ene("mops", 1, aimMelee, 1, false);
        // spider is the only enemy built with shooting_aiming true, and the only one given
        // alarm_range 4.
        Ene("spider", 1, aimSpider, 1, true).alarm_range = 4;
        Ene("sucker", 1, aimMelee, 1, false).sucker_morph = kraken.gameObject;
        Boss(aimBoss);
        // The hero is built last among people and receives the three tappable aims.
        Hero(aimShotgun, aimGrenade, aimJetpack);

        // Random crate content: RND[0] is skipped while the hero has under 2 lives.
        Prefab("rnd_obj").AddComponent<rnd_obj>().RND = new List<GameObject> {
            Get("mops"), Get("health"), Get("coin"), Get("grenade"), Get("shotgun_powerUP"), Get("coin")
        };

        // A copy, so a later Build clearing order doesn't empty a list already handed out.
        return new List<GameObject>(order);
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's local position, rotation and
    /// scale at their defaults instead of compensating for the parent's transform.
    /// </summary>
    static GameObject Go(string name, Transform parent)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// Registers a root under holder in both collections; a repeated name replaces the dictionary
    /// entry but adds a second entry to order.
    /// </summary>
    static GameObject Prefab(string name)
    {
        GameObject g = Go(name, holder);
        built[name] = g;
        order.Add(g);
        return g;
    }

    /// <summary>
    /// Each call makes a new Material named after the object, so no two renderers built here share
    /// a material.
    /// </summary>
    static MeshRenderer Mesh(GameObject g)
    {
        var r = g.AddComponent<MeshRenderer>();
        r.sharedMaterial = new Material(g.name);
        return r;
    }

    /// <summary>
    /// The AnimatedUV reads a 4x4 tile sheet starting at frame 0; Floor puts it on the root that
    /// owns the renderer, Thing on the mesh child.
    /// </summary>
    static AnimatedUV Uv(GameObject g, MeshRenderer r)
    {
        var a = g.AddComponent<AnimatedUV>();
        a.TargetRenderer = r;
        a.uvAnimationTileX = 4;
        a.uvAnimationTileY = 4;
        a.frame = 0f;
        return a;
    }

    /// <summary>
    /// Arguments are time/value pairs: Curve(0f, 4f, 0.3f, 5f) makes keys (0,4) and (0.3,5). An odd
    /// trailing value is dropped by the integer division, and no arguments give a curve with no
    /// keys.
    /// </summary>
    static AnimationCurve Curve(params float[] timeValue)
    {
        var keys = new Keyframe[timeValue.Length / 2];
        for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(timeValue[2 * i], timeValue[2 * i + 1]);
        return new AnimationCurve(keys);
    }

    /// <summary>Adds a LevelObject; flags (life move veloc burn aim block bang turn take) switch those on, all others off.</summary>
    static LevelObject Obj(GameObject g, string objName, string flags, int life)
    {
        // Splitting with RemoveEmptyEntries tolerates double spaces and the empty string Hole
        // passes, which switches every flag off; words outside the nine recognised ones are
        // ignored.
        var f = new HashSet<string>(flags.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        var o = g.AddComponent<LevelObject>();
        o.name = objName;
        o.life_enable = f.Contains("life");
        // life is stored whether or not the life flag is on.
        o.life = life;
        o.moveable = f.Contains("move");
        o.velocable = f.Contains("veloc");
        o.burnable = f.Contains("burn");
        o.aiming = f.Contains("aim");
        o.aim_block = f.Contains("block");
        o.bang_on_death = f.Contains("bang");
        o.turnable = f.Contains("turn");
        o.takeble = f.Contains("take");
        // hit_meshs and both events start empty rather than null; Thing then replaces hit_meshs
        // with its own renderer.
        o.hit_meshs = new MeshRenderer[0];
        o.walk_anim = new UnityEvent();
        o.veloc_anim = new UnityEvent();
        return o;
    }

    /// <summary>A LevelObject whose look is child 0 ("mesh"), which walk_anim and switch_stretch scale.</summary>
    static LevelObject Thing(string prefab, string objName, string flags, int life, bool animated)
    {
        GameObject g = Prefab(prefab);
        // The mesh child is created before anything else under the root, so it is child 0, which
        // battery, Copter and Gate rely on.
        GameObject mesh = Go("mesh", g.transform);
        MeshRenderer r = Mesh(mesh);
        LevelObject o = Obj(g, objName, flags, life);
        o.hit_meshs = new[] { r };
        // Animated things put their AnimatedUV on the mesh child and keep it in Animation.
        if (animated) o.Animation = Uv(mesh, r);
        return o;
    }

    // Walls and holes show one of 16 child shapes chosen from their neighbours.
    static GameObject[] Shapes(GameObject g, string prefix)
    {
        var shapes = new GameObject[16];
        // Children are named prefix_1 to prefix_16, so array index i holds the child whose name
        // ends in i+1.
        for (int i = 0; i < shapes.Length; i++) shapes[i] = Go(prefix + "_" + (i + 1), g.transform);
        return shapes;
    }

    // wall_crack is a wall too (LevelObject name "wall") whose life is on: blasts break it.
    static void WallLike(string prefab, string flags, int life)
    {
        GameObject g = Prefab(prefab);
        GameObject[] shapes = Shapes(g, "wall");
        LevelObject o = Obj(g, "wall", flags, life);
        Wall w = g.AddComponent<Wall>();
        w.walls = shapes;
        // is_wall links the LevelObject to the Wall holding the sixteen shapes.
        o.is_wall = w;
    }

    static void Hole()
    {
        GameObject g = Prefab("hole");
        GameObject[] shapes = Shapes(g, "hole");
        // The hole gets an empty flag string: no life, aim or block, and LevelObject name hole.
        LevelObject o = Obj(g, "hole", "", 1);
        HoleTile h = g.AddComponent<HoleTile>();
        h.holes = shapes;
        o.is_hole = h;
    }

    static void Gate()
    {
        LevelObject o = Thing("gate", "gate", "block", 1, false);
        GameObject shadow = Go("shadow", o.transform);
        Mesh(shadow);
        PuzzleGate p = o.gameObject.AddComponent<PuzzleGate>();
        // MR reuses the Thing renderer, so the gate's look and its hit mesh are the same renderer;
        // the shadow is child 1, after mesh.
        p.MR = o.hit_meshs[0];
        p.shadow = shadow;
        p.shadowT = shadow.transform;
        p.battery_places = new List<Transform>();
        p.child_gates = new List<PuzzleGate>();
        p.gobjs = new List<GameObject>();
    }

    /// <summary>An Fobj with its own renderer; animated ones keep their AnimatedUV in UvAnimator.</summary>
    static Fobj Floor(string name, bool animated)
    {
        GameObject g = Prefab(name);
        // Unlike Thing, the renderer sits on the root itself with no mesh child, and the Fobj's
        // name equals the prefab name.
        MeshRenderer r = Mesh(g);
        Fobj f = g.AddComponent<Fobj>();
        f.name = name;
        f.Targets = new List<GameObject>();
        if (animated) f.UvAnimator = Uv(g, r);
        return f;
    }

    // Child 0 holds the three smoke emitters that EV_check_EPoint_targets and EV_start_evacuation switch.
    static void EvacuationPoint()
    {
        Fobj f = Floor("evacuation_point", false);
        // Floor adds no child, so smoke becomes child 0 as the comment above requires; the
        // emitters are smoke_0 to smoke_2.
        GameObject smoke = Go("smoke", f.transform);
        for (int i = 0; i < 3; i++) Go("smoke_" + i, smoke.transform).AddComponent<ParticleSystem>();
    }

    static void CheckPoint()
    {
        Fobj f = Floor("check_point", false);
        GameObject open = Go("open_mesh", f.transform);
        Mesh(open);
        // open_mesh starts inactive; the Fobj reaches check_point through is_checkpoint, and
        // check_point reaches open_mesh.
        open.SetActive(false);
        check_point c = f.gameObject.AddComponent<check_point>();
        c.open_mesh = open;
        f.is_checkpoint = c;
    }

    // trigger_autodestroy reveals the hidden enemies waiting on it when the hero steps on it.
    static void Trigger(string name, bool autodestroy)
    {
        GameObject g = Prefab(name);
        GameObject marker = Go("mesh", g.transform);
        Mesh(marker);
        trigger t = g.AddComponent<trigger>();
        // The marker child, named mesh, is kept as t.mesh; childs starts empty.
        t.mesh = marker;
        t.childs = new List<Transform>();
        t.trigger_event = new UnityEvent();
        if (autodestroy) t.trigger_event.AddPersistentListener(t, "destroy_thisGO_and_check_hiden_ene");
    }

    static void Hider()
    {
        GameObject g = Prefab("hider");
        // root is created first, so it is child 0 and MESHS child 1.
        GameObject root = Go("root", g.transform);
        GameObject fog = Go("MESHS", g.transform);
        // The fog is raised half a cell and doubled in x and y, while root stays at the origin.
        fog.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        fog.transform.localScale = new Vector3(2f, 2f, 1f);
        Mesh(fog);
        hider h = g.AddComponent<hider>();
        h.root = root;
        h.MESHS = fog;
        h.targets = new List<GameObject>();
        h.attached = new List<hider>();
    }

    // The level-one helicopter: EV_level_01_end finds it by LevelObject name "copter", spins
    // plane/rotor_root/rotor, swaps rotor_root for rotor_blur and then enables the Animator.
    static void Copter()
    {
        LevelObject o = Thing("copter", "copter", "block", 1, false);
        // Thing already made child 0 with a renderer, so that child is renamed plane and keeps its
        // renderer; body, rotor_root (holding rotor) and rotor_blur are added under it.
        GameObject plane = o.transform.GetChild(0).gameObject;
        plane.name = "plane";
        Mesh(Go("body", plane.transform));
        GameObject rotorRoot = Go("rotor_root", plane.transform);
        Mesh(Go("rotor", rotorRoot.transform));
        GameObject blur = Go("rotor_blur", plane.transform);
        Mesh(blur);
        // rotor_blur starts inactive and the Animator starts disabled, with copter_fly as its
        // default state lasting 2 seconds.
        blur.SetActive(false);
        Animator anim = o.gameObject.AddComponent<Animator>();
        anim.defaultState = "copter_fly";
        anim.stateLengths["copter_fly"] = 2f;
        anim.enabled = false;
    }

    static void Victim()
    {
        LevelObject o = Thing("victim", "victim", "life move veloc burn aim block turn", 1, true);
        // Npc 1 is the value Hero also sets; enemies and boss body parts use -1.
        o.Npc = 1;
        o.dead_effect = "dead_effect";
        o.dead_effect_count = 1;
        victim v = o.gameObject.AddComponent<victim>();
        // The LevelObject's walk_anim and veloc_anim events call the victim methods of the same
        // names.
        o.walk_anim.AddPersistentListener(v, "walk_anim");
        o.veloc_anim.AddPersistentListener(v, "veloc_anim");
    }

    static Enemy Ene(string name, int life, Aim aim, int damage, bool shooter)
    {
        // Every enemy gets LevelObject name ene whatever its prefab name, and has veloc without
        // move.
        LevelObject o = Thing(name, "ene", "life veloc burn aim block turn", life, true);
        o.Npc = -1;
        o.dead_effect = "kill_blob";
        o.dead_effect_count = 10;
        Enemy e = o.gameObject.AddComponent<Enemy>();
        e.AimIndicator = aim;
        e.damage = damage;
        e.shooting_aiming = shooter;
        e.show_after = new List<GameObject>();
        // Frame indices 0 to 4; attack_curve rises from 0 to 0.5 at 0.2 s and falls back to 0 at
        // 0.4 s.
        e.anim = new Enemy.AnimFrames {
            stay = 0, fall = 1, walk = 2, veloc = 3, attack = 4,
            attack_sound = "jelly_attack",
            attack_curve = Curve(0f, 0f, 0.2f, 0.5f, 0.4f, 0f),
            attack_speed = 1f,
            start_attack_time = 0.1f,
            attak_effect = string.Empty
        };
        o.walk_anim.AddPersistentListener(e, "walk_anim");
        o.veloc_anim.AddPersistentListener(e, "veloc_anim");
        return e;
    }

    // boss1 stands on 2x2 cells: its own cell (x,z) plus three "bodypart" children at +x, +z and +x+z.
    static void Boss(Aim aim)
    {
        // Ene gives boss1 the ordinary enemy setup with 10 life and damage 1; turn, veloc and burn
        // are then switched off directly on its LevelObject.
        Enemy e = Ene("boss1", 10, aim, 1, false);
        LevelObject o = e.GetComponent<LevelObject>();
        o.turnable = false;
        o.velocable = false;
        o.burnable = false;
        e.alarm_range = 10;
        e.use_patrol_range = false;
        GameObject tm = Go("life_text", o.transform);
        // life_text sits at the centre of the 2x2 body, (0.5, 0.5) in x and z, raised 3 units;
        // help_mesh sits at the same centre, half a unit up.
        tm.transform.localPosition = new Vector3(0.5f, 3f, 0.5f);
        GameObject help = Go("help_mesh", o.transform);
        help.transform.localPosition = new Vector3(0.5f, 0.5f, 0.5f);
        Mesh(help);
        GameObject turn = Go("turnable", o.transform);
        boss b = o.gameObject.AddComponent<boss>();
        b.boss_name = "boss1";
        b.ENE = e;
        b.TM = tm.AddComponent<TextMesh>();
        b.help_mesh = help;
        b.turnable = turn.transform;
        // Matches the 10 life given through Ene and to each bodypart.
        b.life = 10;
        b.childs = new List<GameObject>();
        b.sounds = new boss._sounds {
            start = "boss1_start", attack = "boss1_attack", attack2 = "boss1_attack2",
            start_dead = "boss1_start_dead", end_dead = "boss1_end_dead"
        };
        // BODYOBJS lists the boss's own LevelObject first, then the parts in the order +x, +z,
        // +x+z.
        var body = new List<LevelObject> { o };
        foreach (Vector3 at in new[] { new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 1f), new Vector3(1f, 0f, 1f) })
        {
            GameObject part = Go("bodypart", o.transform);
            part.transform.localPosition = at;
            Mesh(Go("mesh", part.transform));
            // Each part is its own LevelObject with life 10, aim and block, its renderer on a mesh
            // child rather than on the part itself.
            LevelObject p = Obj(part, "bodypart", "life aim block", 10);
            p.Npc = -1;
            body.Add(p);
        }
        b.BODYOBJS = body.ToArray();
        e.isboss = b;
    }

    static void Hero(Aim shotgun, Aim grenade, Aim jetpack)
    {
        // Life 2 matches max_life below; the jet child comes after mesh, so mesh stays child 0 and
        // skin is its renderer.
        LevelObject o = Thing("hero", "hero", "life veloc burn aim block turn", 2, true);
        o.Npc = 1;
        o.dead_effect = "dead_effect";
        o.dead_effect_count = 1;
        GameObject jet = Go("jet", o.transform);
        MeshRenderer jr = Mesh(jet);
        PlayerController p = o.gameObject.AddComponent<PlayerController>();
        p.AUV_jet = Uv(jet, jr);
        p.skin = o.hit_meshs[0];
        p.max_life = 2;
        p.victims = new List<LevelObject>();
        // Counts against maximums: shotgun 2 of 2, grenade 0 of 2, jetpack 1 of 1. The use curves
        // run 4 to 5 and 6 to 7 over 0.3 s, and jetpack stays at 9 over 1 s.
        p.items = new List<PlayerController.HeroItem> {
            Item("shotgun", shotgun, 2, 2, 1f, 2f, Curve(0f, 4f, 0.3f, 5f)),
            Item("grenade", grenade, 0, 2, 1f, 2f, Curve(0f, 6f, 0.3f, 7f)),
            Item("jetpack", jetpack, 1, 1, 1f, 2f, Curve(0f, 9f, 1f, 9f)),
        };
        o.walk_anim.AddPersistentListener(p, "walk_anim");
        o.veloc_anim.AddPersistentListener(p, "veloc_anim");
    }

    static PlayerController.HeroItem Item(string name, Aim aim, int count, int max, float stay, float walk, AnimationCurve use)
    {
        // Every item starts enabled with empty sound and modifer and select_sound click; stay and
        // walk come from Hero as 1 and 2.
        return new PlayerController.HeroItem {
            name = name, AIM = aim, enable = true, count = count, maxcount = max, use = use,
            sound = string.Empty, modifer = string.Empty, stay_frame = stay, walk_frame = walk, select_sound = "click"
        };
    }

    /// <summary>An Aim: one chain per array, each part a point (MeshRenderer, SphereCollider if tappable) at a cell offset from root.</summary>
    static Aim AimOf(string name, Vector3[][] chains, bool force, bool onlyEmpty, bool tappable)
    {
        GameObject g = Prefab(name);
        Aim a = g.AddComponent<Aim>();
        a.force_aim = force;
        a.only_empty_grid = onlyEmpty;
        // Each aim gets two new materials named after it with _main and _reload.
        a.mainM = new Material(name + "_main");
        a.reloadM = new Material(name + "_reload");
        a.chain = new List<Aim._chain>();
        int n = 0;
        foreach (Vector3[] cells in chains)
        {
            var ch = new Aim._chain { Parts = new Aim._chain_part[cells.Length] };
            for (int i = 0; i < cells.Length; i++)
            {
                // n counts parts across all chains, so Lines(3) gives point_0 to point_11, chain d
                // holding point_3d to point_3d+2.
                GameObject point = Go("point_" + n++, g.transform);
                point.transform.localPosition = cells[i];
                ch.Parts[i] = new Aim._chain_part {
                    PointTransform = point.transform,
                    PointObject = point,
                    PointCollider = tappable ? point.AddComponent<SphereCollider>() : null,
                    PointRenderer = Mesh(point)
                };
            }
            a.chain.Add(ch);
        }
        return a;
    }

    // Four straight chains (+x, -x, +z, -z) of 1..length cells.
    static Vector3[][] Lines(int length)
    {
        // Lines(2) gives chains [(1,0,0),(2,0,0)], [(-1,0,0),(-2,0,0)], [(0,0,1),(0,0,2)],
        // [(0,0,-1),(0,0,-2)], each growing outward; length 0 gives four empty chains.
        var dirs = new[] { new Vector3(1f, 0f, 0f), new Vector3(-1f, 0f, 0f), new Vector3(0f, 0f, 1f), new Vector3(0f, 0f, -1f) };
        var chains = new Vector3[4][];
        for (int d = 0; d < 4; d++)
        {
            chains[d] = new Vector3[length];
            for (int i = 0; i < length; i++) chains[d][i] = dirs[d] * (i + 1);
        }
        return chains;
    }

    // The twelve cells around boss1's 2x2 body, each a chain of one.
    static Vector3[][] BossRing()
    {
        var chains = new List<Vector3[]>();
        // Of the 4x4 square from -1 to 2 this keeps the eight border cells that aren't corners, in
        // loop order (-1,0), (-1,1), (0,-1), (0,2), (1,-1), (1,2), (2,0), (2,1).
        for (int x = -1; x <= 2; x++)
            for (int z = -1; z <= 2; z++)
                if ((x == -1 || x == 2 || z == -1 || z == 2) && !((x == -1 || x == 2) && (z == -1 || z == 2)))
                    chains.Add(new[] { new Vector3(x, 0f, z) });
        // The four corners are appended after the sides, making twelve chains.
        foreach (Vector3 corner in new[] { new Vector3(-1f, 0f, -1f), new Vector3(2f, 0f, -1f), new Vector3(-1f, 0f, 2f), new Vector3(2f, 0f, 2f) })
            chains.Add(new[] { corner });
        return chains.ToArray();
    }
}
