/*
 * A scene object that registers itself in shared level lists and a position grid, takes damage
 * with a short red flash, and can burn, be stretched, hang from a rope node or rise out of a box.
 * Awake adds it to ALL_OBJS, and Start reparents it under the level and adds it to OBJS if any
 * interaction flag is set. Update runs the timed effects, and LateUpdate then pins rope-attached
 * objects. OnDestroy plays death effects only when life has dropped below 1, then removes the
 * object from the hero, the grid and both lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class LevelObject : MonoBehaviour
{
    public String name = "obj";
    [TooltipAttribute("имеет ли жизни этот объект")]
    public bool   life_enable = true;
    public int    life = 1;
    public String dead_effect = String.Empty;
    public int    dead_effect_count = 0;
    public String dead_effect_sound = String.Empty;
    public float  dead_effect_y = -1f;
    public MeshRenderer[] hit_meshs;
    private float hit_mesh_timer = 0f;

    [TooltipAttribute("имеет ли жизни этот объект")]
    public bool invisible_mesh = false;

    [Space(10f)]
    [TooltipAttribute("можно ли поджечь этот объект")]
    public bool burnable = true;
    internal Vector3 Vstart = new Vector3();
    internal Vector3 FromPosition = new Vector3();
    internal Vector3 ToPosition = new Vector3();
    internal Vector3 start_scale = new Vector3();
    internal bool    ignoreVstart = false;
    internal bool    veloced = false;
    internal float   phase_obj_from_box = 0f;
    public bool      hero_hit_door = false;
    public bool      burning = false;
    internal bool    skip_burning_dmg = false;

    [Space(10f)]
    [TooltipAttribute("можно ли передвигать этот объект")]
    public bool   moveable = true;
    [TooltipAttribute("сдвигает ли взрывом этот объект")]
    public bool   velocable = true;

    [TooltipAttribute("-1 - плохой нпс, 0 - не нпс, 1 - хороший нпс")]
    [Range(-1,1)]
    public int  Npc = 0;

    [Space(10f)]
    [TooltipAttribute("можно ли прицелиться в этот объект")]
    public bool aiming = true;
    [TooltipAttribute("можно ли прицелиться через этот объект")]
    public bool aim_block = true;
    [TooltipAttribute("взрывается ли этот объект в момент смерти")]
    public bool   bang_on_death = false;

    [TooltipAttribute("поворачивается ли в сторону движения")]
    public bool turnable = true;

    [TooltipAttribute("скрывать объект из поиска (делает его проходимым)")]
    public bool   hide_from_get_obj = false;
    [TooltipAttribute("можно ли взять этот объект")]
    public bool   takeble = false;
    internal bool takeing = false;
    internal bool skip_dmg = false;

    [TooltipAttribute("передвигается ли объект при загрузке чекпоинта")]
    public bool    use_checkpoint_place = false;
    public Vector3 checkpoint_place = new Vector3(0f, 0f, 0f);
    [TooltipAttribute("является ли стеной")]
    public Wall    is_wall = null;
    [TooltipAttribute("является ли дырой")]
    public HoleTile is_hole = null;
    [TooltipAttribute("является ли рандомным объектом")]
    public rnd_obj is_RND = null;

    public AnimatedUV Animation;
    public UnityEvent walk_anim;
    public UnityEvent veloc_anim;

    public Transform rope_node;
    public Vector3 rope_node_offset;
    internal float switch_stretch = 0f;

    /// <summary>
    /// Only objects that can be pushed, moved, burned, have lives or are NPCs join OBJS, and the
    /// Contains check keeps repeated calls from adding duplicates.
    /// </summary>
    public void add_to_G_OBJS()
    {
        if (velocable || moveable || Npc !=0 || life_enable || burnable)
        {
            if (!GameController.GAME.level.OBJS.Contains(this)) GameController.GAME.level.OBJS.Add(this);
        }
    }

    void Awake()
    {
        // There is no duplicate check here because Awake runs once per instance, and OnDestroy
        // removes the entry again.
        GameController.GAME.level.ALL_OBJS.Add(this);
    }

    void Start()
    {
        if (invisible_mesh)
        {
            foreach (MeshRenderer mesh in hit_meshs) mesh.enabled = false;
        }
        // The scale is read after reparenting, so start_scale is the local scale relative to the
        // level object, not to the original parent.
        if (GameController.GAME.level.lvl != null) transform.parent = GameController.GAME.level.lvl.transform;
        add_to_G_OBJS();
        start_scale = transform.localScale;
    }

    /// <summary>
    /// FromPosition and ToPosition both take the new position, so no move is left in progress.
    /// Vstart is the saved start point unless ignoreVstart is set.
    /// </summary>
    public void SetPosition(Vector3 POS)
    {
        transform.position  = POS;
        FromPosition = transform.position;
        ToPosition = transform.position;
        if (!ignoreVstart) Vstart = transform.position;
        GameController.GAME.grid_add_obj(ToPosition, this);
    }

    /// <summary>
    /// Damage does not check for death here. Life below 1 is only acted on in OnDestroy. The red
    /// tint is undone by Update once the 0.1 s timer runs out.
    /// </summary>
    public void substract_life(int L)
    {
        life -= L;
        hit_mesh_timer = 0.1f;
        foreach (MeshRenderer mesh in hit_meshs) mesh.material.SetColor("_TintColor", new Color(1f, 0f, 0f, 1f));
    }

    public void enable_meshrender(bool enable)
    {
        foreach (MeshRenderer mesh in hit_meshs) mesh.enabled = enable;
    }

    void Update()
    {
        // switch_stretch counts down at 3.5 per second, so a value of 1 lasts about 0.29 s. It
        // scales the first child, which must exist. For example, at 0.5 the scale is 1 - (sin
        // 126°, 0, cos 180°)·0.15, which gives about (0.88, 1, 1.15).
        if (switch_stretch > 0f)
        {
            switch_stretch = Mathf.Clamp01(switch_stretch - Time.deltaTime * 3.5f);
            transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f) -new Vector3(Mathf.Sin((switch_stretch-0.15f) * 360f * Mathf.Deg2Rad), 0f, Mathf.Cos(switch_stretch * 360f * Mathf.Deg2Rad)) * switch_stretch * 0.3f;
        }

        // The effect drops by 1.2 per second, so it lasts about 0.83 s from 1. The curve value
        // lifts the object on y and z equally above ToPosition.
        if (phase_obj_from_box > 0f)
        {
            phase_obj_from_box = Mathf.Clamp01(phase_obj_from_box - Time.deltaTime * 1.2f);
            float phase = GameController.GAME.curves.phase_obj_from_box.Evaluate(phase_obj_from_box);
            transform.position = ToPosition + new Vector3(0f, phase, phase);
        }
        if (hit_mesh_timer > 0)
        {
            hit_mesh_timer -= Time.deltaTime;
            if (hit_mesh_timer <= 0f)
            {
                foreach (MeshRenderer mesh in hit_meshs) mesh.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 1f));
            }
        }
        if (burning)
        {
            // These are per-frame chances of 1 in 6 and 1 in 4, so the number of effects per
            // second grows with the frame rate.
            if (UnityEngine.Random.Range(0, 6) == 0) GameController.GAME.add_effect("burning_glow", transform.position + new Vector3(0.05f, 1.75f, 0.3f), 1);
            if (UnityEngine.Random.Range(0, 4) == 0) GameController.GAME.add_effect("burning", transform.position + new Vector3(0.05f, 1f, 0.3f), 1);
        }
    }
    public void end_phase()
    {

    }

    /// <summary>
    /// This runs after every Update, so it overrides any position set there. Larger objects hang
    /// further along x and higher, and they are turned to face opposite the node's yaw.
    /// </summary>
    void LateUpdate()
    {
        if (rope_node != null)
        {
            transform.position = rope_node.position + new Vector3(transform.localScale.x * 0.3f, 0.25f + transform.localScale.z * 0.1f, 0f) + rope_node_offset;
            transform.eulerAngles = new Vector3(0f, rope_node.eulerAngles.y - 180f, 0f);
        }
    }

    void OnDestroy()
    {
        if (hero_hit_door && GameController.GAME.level.heroS != null)
        {
            GameController.GAME.level.heroS.hit_door = true;
        }
        GameController.GAME.level.ALL_OBJS.Remove(this);
        if (life < 1)
        {
            if (dead_effect != String.Empty) GameController.GAME.add_effect(dead_effect, transform.position + new Vector3(0f, dead_effect_y, 0f), dead_effect_count);
            if (dead_effect_sound != String.Empty) GameController.GAME.play_sound(dead_effect_sound, false, true);
        }
        // The grid entry is looked up by the current position, so it must match the cell the
        // object was last added to.
        GameController.GAME.grid_remove_obj(transform.position, this);
        GameController.GAME.level.OBJS.Remove(this);
    }
}
