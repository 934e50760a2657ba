/*
 * Exposes an inspector-editable list of materials; it has no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable] 
public class MaterialContainer : MonoBehaviour {
    public List<Material> m_Materials;
}
