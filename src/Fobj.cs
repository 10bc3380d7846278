/*
 * Registers a level object in the shared level lists chosen by its name string, and removes it
 * from those lists and from the game grid when destroyed. An evacuation point with live targets is
 * deactivated, otherwise its first child is hidden and shown again after a five-frame countdown. A
 * burning place spawns a fire effect on every sixth Update while its animator shows frame 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fobj : MonoBehaviour
{

    public AnimatedUV UvAnimator;
    public string name = string.Empty;
    public List<GameObject> Targets = new List<GameObject>();

    public int phaseL;

    internal bool check;

    public check_point is_checkpoint;
    
    void Start()
    {
        if (name == "broken_place")
        {
            GameController.GAME.level.BROKEN_PLACE.Add(this);
        }

        if (name == "battery_place")
        {
            GameController.GAME.level.BATTERYPS.Add(this);
        }

        if (name == "charging_place")
        {
            GameController.GAME.level.CHARGINGPS.Add(this);
        }
        
        // The Contains check keeps a second Start from listing the object twice.
        if (!GameController.GAME.level.FOBJS.Contains(this))
        {
            GameController.GAME.level.FOBJS.Add(this);
        }

        if (name == "evacuation_point")
        {
            Targets.RemoveAll(obj => obj == null);
            // Null entries are removed before counting; with phaseL at 5, Update decrements it to
            // 0 and re-enables the child on the fifth frame.
            if (Targets.Count > 0)
            {
                gameObject.active = false;
            }
            else
            {
                transform.GetChild(0).gameObject.active = false;
                phaseL = 5;
            }
        }

        if (name == "burning_place")
        {
            if (!UvAnimator)
                UvAnimator = GetComponent<AnimatedUV>();
            if (Targets.Count > 0)
                UvAnimator.setframe(2.0f);
        }
    }

    void Update()
    {
        if (phaseL > 0 && name == "evacuation_point")
        {
            phaseL--;
            if (phaseL == 0)
            {
                transform.GetChild(0).gameObject.active = true;
            }
        }
        if (name == "burning_place")
        {
            phaseL++;
            // phaseL counts up every frame, and at 6 it resets, so a fire effect spawns about
            // every sixth frame.
            if (UvAnimator.frame == 2.0f && phaseL > 5)
            {
                phaseL = 0;
                GameController.GAME.add_effect("burning_place_fire", transform.position + new Vector3(0, 0.1f, 0), 1);
            }
        }
    }

    void OnDestroy()
    {
        if (name == "charging_place")
        {
            GameController.GAME.level.CHARGINGPS.Remove(this);
        }

        if(name == "broken_place")
        {
            GameController.GAME.level.BROKEN_PLACE.Remove(this);
        }

        if(name == "battery_place")
        {
            GameController.GAME.level.BATTERYPS.Remove(this);
        }

        GameController.GAME.grid_remove_Fobj(transform.position, this);

        GameController.GAME.level.FOBJS.Remove(this);
    }
}
