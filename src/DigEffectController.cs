/*
 * Positions and toggles a digging particle effect under the player by checking the player's
 * animator state every frame. Start caches the player controller, animator and child particle
 * systems, and switches all emitters off. Update turns the emitters on only while a dig animation
 * plays, and moves this object to the player's position plus an offset from m_Locations. It also
 * mirrors the effect horizontally to match the player's facing. In the editor, the offsets can be
 * seen as gizmos.
 */
using UnityEngine;

public class DigEffectController : MonoBehaviour
{
    /// <summary>
    /// These are offsets from the player's position. Index 0 is for digging down. Indices 1 and 2
    /// are for digging sideways while facing left or right, so three entries are needed.
    /// </summary>
    public Vector3[] m_Locations;

    PlayerController m_PlayerController;
    Animator m_PlayerAnimator;

    /// <summary>
    /// This is 0 while digging down and 1 while digging sideways. It is left unchanged when no dig
    /// animation plays.
    /// </summary>
    public int m_CurrentState;

    ParticleSystem[] m_ParticleSystems;

    // Use this for initialization
    void Start()
    {
        m_PlayerController = GetComponentInParent<PlayerController>();
        m_PlayerAnimator = GetComponentInParent<Animator>();
        m_ParticleSystems = GetComponentsInChildren<ParticleSystem>();

        // Disable all emitters
        foreach (ParticleSystem sys in m_ParticleSystems)
        {
            ParticleSystem.EmissionModule em = sys.emission;
            em.enabled = false;
        }
    }

    void Update()
    {
        AnimatorStateInfo animationState = m_PlayerAnimator.GetCurrentAnimatorStateInfo(0);

        // Which offset state are we using
        int state = (m_PlayerController.m_IsFacingLeft == true) ? 0 : 1;

        if (animationState.IsName("Base.DigLeft"))
        {
            m_CurrentState = 1;

            // Enable all emitters
            foreach (ParticleSystem sys in m_ParticleSystems)
            {
                ParticleSystem.EmissionModule em = sys.emission;
                em.enabled = true;
            }

            // With state added, the offset index is 1 when facing left or 2 when facing right.
            transform.position = m_PlayerController.transform.position + m_Locations[m_CurrentState + state];
        }
        else if (animationState.IsName("Base.DigDown"))
        {
            m_CurrentState = 0;

            // Enable all emitters
            foreach (ParticleSystem sys in m_ParticleSystems)
            {
                ParticleSystem.EmissionModule em = sys.emission;
                em.enabled = true;
            }

            // Digging down uses m_Locations[0] no matter which way the player faces.
            transform.position = m_PlayerController.transform.position + m_Locations[m_CurrentState];
        }
        else
        {
            // Disable all emitters
            foreach (ParticleSystem sys in m_ParticleSystems)
            {
                ParticleSystem.EmissionModule em = sys.emission;
                em.enabled = false;
            }
        }

        if (state == 1)
        {
            // Flip the scale if we are facing right
            Vector3 scale = transform.localScale;

            // Taking the absolute value first means a negative scale in the inspector still ends
            // up negative when facing right and positive when facing left.
            scale.x = Mathf.Abs(scale.x);
            scale.x = -scale.x;
            transform.localScale = scale;
        }
        else
        {
            // Set the scale
            Vector3 scale = transform.localScale;

            scale.x = Mathf.Abs(scale.x);
            transform.localScale = scale;
        }
    }

    void OnDrawGizmosSelected()
    {
        if (m_Locations != null)
        {
            // This looks up the player again rather than using the cached field, because gizmos
            // can be drawn in the editor before Start has run.
            PlayerController playerController = GetComponentInParent<PlayerController>();

            // Display the locations
            foreach (Vector3 location in m_Locations)
            {
                // Draw a yellow wire sphere at each location relative to the player
                Gizmos.color = Color.yellow;

                Vector3 pos = location + playerController.transform.position;

                Gizmos.DrawWireSphere(pos, 0.05f);
            }
        }
    }
}
