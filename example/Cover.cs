// The host's part of NGUI's rule that a tap lands on the topmost collider: a scene marks what an object
// with a collider is drawn over (a tutorial's block area, a locked stage card's cover).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While active, a tap on anything under Over lands on this object instead, except on what Open
/// leaves uncovered.
/// </summary>
public class Cover : MonoBehaviour
{
    public List<GameObject> Over = new List<GameObject>();
    public List<GameObject> Open = new List<GameObject>();
    /// <summary>Left uncovered by name: what a list makes from a prefab (each stage card's or row's button).</summary>
    public List<string> OpenNamed = new List<string>();

    /// <summary>What a tap aimed at target lands on: the target, or the topmost cover over it.</summary>
    public static GameObject Hit(GameObject target)
    {
        for (int depth = 0; depth < 8; depth++)
        {
            Cover cover = null;
            foreach (Object o in FindObjectsOfType(typeof(Cover)))
                if (((Cover)o).Covers(target)) cover = (Cover)o;
            if (cover == null) break;
            target = cover.gameObject;
        }
        return target;
    }

    bool Covers(GameObject target)
    {
        return !Under(target, gameObject) && Over.Exists(o => Under(target, o)) && !Open.Exists(o => Under(target, o))
            && !OpenNamed.Exists(name => Under(target, t => t.name == name));
    }

    static bool Under(GameObject target, GameObject o)
    {
        return Under(target, t => t.gameObject == o);
    }

    /// <summary>Whether target or one of its parents is a match.</summary>
    static bool Under(GameObject target, System.Predicate<Transform> match)
    {
        for (Transform t = target.transform; t != null; t = t.parent)
            if (match(t)) return true;
        return false;
    }
}
