using UnityEngine;

/// <summary>
/// Switches the engine clip between driving and drilling and scales volume and pitch with speed and
/// the sfx option.
/// </summary>
public class DiggerSoundController : MonoBehaviour 
{
	private bool m_bPause;

	public AudioSource m_EngineAudioSource;

	private PlayerController 	m_Player;

	private Animator anim;

	public AudioClip m_DriveClip;

	public AudioClip m_DrillClip;
	
	public float MaxSpeed = 3.0f;
	
	// Use this for initialization
	void Start () 
	{
		//Turn the sound tracks off
		m_EngineAudioSource.volume = 0.0f;
	}
	
	// Update is called once per frame
	void Update () 
	{
        // While paused nothing is touched, so the source stays paused until OnResumeGame.
        if (m_bPause) return;

		//Run the following code if the player character is null
		if(m_Player == null)
		{
			//Try and find the object with the tag player and assign it to m_Player
			GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
			m_Player = playerObj != null ? playerObj.GetComponent<PlayerController>() : null;
			
			//If the above fails do not attmept to do anything
			if(m_Player == null)
			{
				return;
			}
			// The animator is fetched only when the player is found, so both references are set
			// together.
			anim = GameObject.FindGameObjectWithTag("Player").GetComponentInParent<Animator>();
		}
		
		var state_Info = anim.GetCurrentAnimatorStateInfo(0);


		bool bIsDigging = anim.GetBool("Digging");
		bool bIsDiggingDown = anim.GetBool("DiggingDown");
		
		// Idle and falling silence the engine; checked before the dig flags, so falling while
		// digging is silent.
		if(state_Info.IsName("Base.Idle") || state_Info.IsName("Base.Fall"))//Idle and Fall Action
		{
			m_EngineAudioSource.volume = 0.0f;	
			m_EngineAudioSource.pitch = 0.0f;
		}
		//Drive Action
		else if(state_Info.IsName("Base.Drive") || state_Info.IsName("Base.Turn_L2R") || (state_Info.IsName("Base.Turn_R2L") && m_Player.m_IsGrounded))
		{
			//If the digger start moving, play the drive clip.
			if(m_EngineAudioSource.clip != m_DriveClip)
			{
				// The clip is reassigned and restarted only on a change, otherwise it would
				// restart every frame.
				m_EngineAudioSource.clip = m_DriveClip;
				m_EngineAudioSource.Play();
			}

			float speed = m_Player.GetSpeed ();
			
			float scale = speed / MaxSpeed;
			

			//SAVE FILE CALL
			Inventory inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();

			// Volume and pitch follow speed relative to MaxSpeed, capped by the sfx volume, e.g.
			// speed 1.5 of 3 gives 0.5.
			scale = Mathf.Max(0.0f,Mathf.Min(scale, (float)inventory["options_sfx_volume"]));

			m_EngineAudioSource.volume = scale;
			m_EngineAudioSource.pitch = scale;
		}
		//Pressing the dig button
		else if(bIsDigging || bIsDiggingDown) 
		{
			//If the digger start digging, play the digging clip.
			if(m_EngineAudioSource.clip != m_DrillClip)
			{
				m_EngineAudioSource.clip = m_DrillClip;
				m_EngineAudioSource.Play();
			}

			//SAVE FILE CALL

			//Get the Inventory object from our scene
			Inventory inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();
			//Get the volume the user wants and bind it between 0 and 1
			m_EngineAudioSource.volume =  Mathf.Max(0.0f,Mathf.Min(1.0f, (float)inventory["options_sfx_volume"]));
			// Drilling plays at normal pitch regardless of speed.
			m_EngineAudioSource.pitch = 1.0f;

		}
		//We are not doing anything
		else
		{
			m_EngineAudioSource.volume = 0.0f;
			m_EngineAudioSource.pitch = 0.0f;
		}
	}

    void OnPauseGame()
    {
        m_bPause = true;        
        m_EngineAudioSource.Pause();
    }

    void OnResumeGame()
    {
        m_bPause = false;
        // Play restarts the current clip rather than continuing from the paused position.
        m_EngineAudioSource.Play();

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
