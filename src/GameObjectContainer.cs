/*
 * Keeps a list of GameObjects that can be assigned in the inspector.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class GameObjectContainer : MonoBehaviour
{
    public List<GameObject> m_GameObjects;
}
