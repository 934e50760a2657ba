/*
 * Looks up scene objects by name, logging an error when a name matches more than one object or
 * none. The component getters build on _GameObject: they return null when the object or the
 * component is missing, and log each missing case once.
 */
using System;
using UnityEngine;


public class SafeFind : MonoBehaviour
{
    public static GameObject[] FindGameObjectsByName(string name)
    {
        // FindObjectsOfType returns only active objects, so inactive objects with the same name
        // are not counted as duplicates.
        GameObject[] objs = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        return Array.FindAll(objs, p => p.name == name);
    }

    public static GameObject _GameObject(string name)
    {
        GameObject[] gos = FindGameObjectsByName(name);
        // A duplicate is only logged; the lookup still goes on and returns whichever match
        // GameObject.Find picks.
        if(gos.Length > 1)
        {
            Debug.LogError("Error [" + name + "] object found more then once!");
        }
        GameObject go = GameObject.Find(name);
        if (go != null)
        {
            return go;
        }
        Debug.LogError(name + " Not Found!");
        return null;
    }

    public static SkeletonAnimation _SkeltonAnimation(string name)
    {
        GameObject go = _GameObject(name);
        // No second log here, because _GameObject has already logged the missing object.
        if (go == null) return null;
        SkeletonAnimation skel = go.GetComponent<SkeletonAnimation>();
        if (skel != null)
        {
            return skel;
        }
        // Reached only when the object exists but lacks the component.
        Debug.LogError(name + " Not Found!");
        return null;
    }

    public static VELLENOSpineGauge _VELLENOSpineGauge(string name)
    {
        GameObject go = _GameObject(name);
        if (go == null) return null;
        VELLENOSpineGauge gauge = go.GetComponent<VELLENOSpineGauge>();
        if (gauge != null)
        {
            return gauge;
        }
        Debug.LogError(name + " Not Found!");
        return null;
    }
}
