/*
 * Exposes an inspector-editable list of GameObjects; it has no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ParticleSystemContainer : MonoBehaviour {
    public List<GameObject> m_ParticleSystems;
}
