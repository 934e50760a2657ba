// Stand-in for ParticleScaler (not the real library): holds the particle scale factor the coin reads.
using UnityEngine;

public class ParticleScaler : MonoBehaviour
{
    public float particleScale = 1.0f;
}
