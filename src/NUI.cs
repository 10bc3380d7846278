/*
 * A menu is built from groups of UI objects that are shown or hidden together, with an optional
 * scale-in or scale-out driven by animation curves. Groups compare their own object name with the
 * interface's current group name to decide which way to animate. Hiding is partly deferred:
 * elements with an nui_element only get status set to false, and that component's Update then
 * deactivates its own object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class nui_element : MonoBehaviour
{
    internal float phase;
    public bool status = true;

    void Start()
    {

    }

    /// <summary>
    /// Once it has deactivated its object, Update stops running, so reactivation must come from
    /// outside. nui_group.Show sets the object active again.
    /// </summary>
    void Update()
    {
        if (!status)
        {
            gameObject.active = false;
            return;
        }
    }

}

public class nui_group : MonoBehaviour
{
    public bool   rescale_start = false;
    internal float phase = 0f;
    public List<GameObject> nui_elements;
    public bool click_sound = true;
    public UnityEvent start_event;
    public UnityEvent update_event;
    public UnityEvent end_event;
    public bool rescale_end = false;

    void Awake()
    {
        Hide();
    }

    /// <summary>
    /// The scale-in raises phase at 3 per second toward 1 while this group is current. The
    /// scale-out lowers it again once another group is current.
    /// </summary>
    void Update()
    {
        if (rescale_start && phase < 1f)
        {
            if (GameController.Interface.cur_group == name)
            {
                phase = Mathf.Clamp01(phase + Time.deltaTime * 3f);
                foreach (GameObject obj in nui_elements)
                {
                    obj.transform.localScale = new Vector3(
                        GameController.GAME.curves.NUIgroup_scx.Evaluate(phase), GameController.GAME.curves.NUIgroup_scy.Evaluate(phase), 1f);
                }
            }
        }
        if (rescale_end && phase > 0f)
        {
            if (GameController.Interface.cur_group != name)
            {
                phase = Mathf.Clamp01(phase - Time.deltaTime * 3f);
                // Phase snaps to 0 below 0.75, so from 1 the scale-out lasts only about 0.083 s
                // before all elements and the screen holder are turned off.
                if (phase < 0.75f) phase = 0f;
                foreach (GameObject obj in nui_elements)
                {
                    nui_element nui_el = obj.GetComponent<nui_element>();
                    if (phase > 0f)
                    {
                        GameController.Interface.screen_holder.active = true;
                        obj.active = true;
                        if (nui_el != null) nui_el.status = true;
                    }
                    else
                    {
                        GameController.Interface.screen_holder.active = false;
                        if (nui_el != null) nui_el.status = false;
                        obj.active = false;
                    }
                    obj.transform.localScale = new Vector3(
                        GameController.GAME.curves.NUIgroup_scx_end.Evaluate(phase), GameController.GAME.curves.NUIgroup_scy_end.Evaluate(phase), 1f);
                }
            }
        }
    }

    public void Show()
    {
        // No click is played when there is no previous group.
        if (click_sound && GameController.Interface.last_group != string.Empty)
        {
            GameController.GAME.play_sound("click", false, true);
        }
        // Resetting phase lets the scale-in animation replay each time the group is shown.
        phase = 0f;
        foreach (GameObject obj in nui_elements)
        {
            nui_element nui_el = obj.GetComponent<nui_element>();
            if (nui_el != null) nui_el.status = true;
            obj.active = true;
        }
        start_event.Invoke();
    }

    /// <summary>
    /// Called in Awake, so every group starts hidden. Elements without an nui_element are turned
    /// off at once, and the others turn themselves off on their next Update.
    /// </summary>
    public void Hide()
    {
        foreach (GameObject obj in nui_elements)
        {
            nui_element nui_el = obj.GetComponent<nui_element>();
            if (nui_el != null) nui_el.status = false;
            else obj.active = false;
        }
    }

}
