/*
 * Holds a public list of GameObjects, editable in the Unity inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class rnd_obj : MonoBehaviour
{
    public List<GameObject> RND = new List<GameObject>();

}
