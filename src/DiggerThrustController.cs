/*
 * Drives the digger's thruster. On each unpaused frame it places itself beside the player on the
 * facing side and reads the direction angle and input axes from the player's animator. When the
 * angle is 135 degrees or more in magnitude, it tilts toward the input, turns particle emission
 * on, sets the volume from the saved sfx option and sets the animator's Thrust flag. Otherwise it
 * turns off emission, volume and Thrust. Pause, garage, death and win messages stop emission and
 * silence the audio until OnResumeGame clears the pause flag.
 */
using UnityEngine;

public class DiggerThrustController : MonoBehaviour
{
    private bool m_bPaused;

    private Vector3 m_InputVector = new Vector3(0.0f, 0.0f, 0.0f);

    private PlayerController m_PlayerController;
    private Animator m_PlayerAnimator;

    private float diggerThrustRotation;

    public GameObject m_ThrustLight;		//The object that has the light Component of the thruster

    private ParticleSystem[] m_ThrustParticleSystems;
    private AudioSource m_AudioSource;

    /// <summary>
    /// These are offsets from the player's position; the x sign is mirrored by facing, so x is -0.1
    /// facing right and +0.1 facing left.
    /// </summary>
    private float xOffset = -0.1f;
    private float yOffset = 0.1f;

    // Use this for initialization
    void Start ()
    {
        m_PlayerController = GetComponentInParent<PlayerController>();
        m_PlayerAnimator = GetComponentInParent<Animator>();

        m_ThrustParticleSystems = GetComponentsInChildren<ParticleSystem>();
        m_AudioSource = GetComponent<AudioSource>();

        // Starts silent with every found emitter off, so nothing shows until the first thrust
        // frame.
        m_AudioSource.volume = 0.0f;
        foreach (ParticleSystem p in m_ThrustParticleSystems) 
		{
            ParticleSystem.EmissionModule e = p.emission;
            e.enabled = false;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (m_bPaused) return;

        bool facingLeft = m_PlayerController.m_IsFacingLeft;

        if (facingLeft)
        {
            transform.position = m_PlayerController.transform.position + new Vector3(-xOffset, yOffset, 0);
        }
        else
        {
            transform.position = m_PlayerController.transform.position + new Vector3(xOffset, yOffset, 0);
        }

        float directionAngle = m_PlayerAnimator.GetFloat("DiggerDirectionAngle");

        Vector3 dir = new Vector3(
                                   m_PlayerAnimator.GetFloat("InputX"),
                                   m_PlayerAnimator.GetFloat("InputY"),
                                   0.0f);    

        // isNotUp is true for angles strictly inside ±135 degrees. For example, -140 and 135 count
        // as thrusting, while -90 and 134 do not.
        bool isNotUp = false; 

        if (directionAngle < 0.0f)
        {
            if (Mathf.Abs(directionAngle) < 135.0f) 
                isNotUp = true;
        }
        else
        {
            if (directionAngle< 135.0f) 
                isNotUp = true;
        }

        if (isNotUp == false)
        {
            // Atan2(x, y) measures from straight up. Input (1, 1) gives 45 degrees, and (1, 0)
            // gives 90, which the clamp cuts to 45, so the tilt stays within ±45 degrees.
            float angleRad = Mathf.Atan2(dir.x, dir.y);
            float angleDeg = Mathf.Rad2Deg * angleRad;
            diggerThrustRotation = Mathf.Min(45.0f, Mathf.Max(-45.0f, angleDeg));

            //This is for anything sticking, we will need this for the particle
            transform.rotation = Quaternion.AngleAxis(diggerThrustRotation, Vector3.back);
            // The rotation set just above is read back as Euler angles, turned a further 90
            // degrees about z and then applied as local angles, so the order of these steps
            // matters.
            Vector3 localThrusterRotation = transform.rotation.eulerAngles;
            localThrusterRotation.z += 90;//In Euler angles
            transform.localEulerAngles = localThrusterRotation;

            // Volume is clamped to the range 0 to 1 from the Inventory's options_sfx_volume. Both
            // the volume and the Thrust flag are set inside this loop, so if no particle system
            // was found neither is touched.
            foreach (ParticleSystem p in m_ThrustParticleSystems) 
			{
                ParticleSystem.EmissionModule e = p.emission;
                e.enabled = true;

				//SAVE FILE CALL

				//Get the Inventory object from our scene
				Inventory inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();
                //Get the volume the user wants and bind it between 0 and 1
                m_AudioSource.volume = Mathf.Max(0.0f,Mathf.Min(1.0f, (float)inventory["options_sfx_volume"]));

                m_PlayerAnimator.SetBool("Thrust", true);
            }
        }
        else
        {
            foreach (ParticleSystem p in m_ThrustParticleSystems) 
			{
                ParticleSystem.EmissionModule e = p.emission;
                e.enabled = false;
                m_AudioSource.volume = 0.0f;

                m_PlayerAnimator.SetBool("Thrust", false);
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        
    }

    void OnPauseGame()
    {
        m_bPaused = true;    

        foreach (ParticleSystem p in m_ThrustParticleSystems) 
		{
            ParticleSystem.EmissionModule e = p.emission;
            e.enabled = false;
            m_AudioSource.volume = 0.0f;
        }
    }

    void OnOpenGarage()
    {
        OnPauseGame();
    }

    /// <summary>
    /// Only the flag is cleared. Emission and volume come back on the next Update that sees a
    /// thrust angle.
    /// </summary>
    void OnResumeGame()
    {
        m_bPaused = false;

    }

    public void OnDeath(string reasonForDeath)
    {
        OnPauseGame();
    }

    public void OnWinGame()
    {
        OnPauseGame();
    }
}
