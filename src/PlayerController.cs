/*
 * Moves a digger character from InControl's active input device. Each physics step does one of two
 * things: while a dig is active it slides the kinematic body from the dig's source point to its
 * target, or otherwise it casts contact rays, starts a dig when the input points at a diggable
 * block, and applies thrust. StartDig creates the DigKeyframe and makes the body kinematic, and
 * EndDig clears the keyframe and hands the body back to physics. The block objects and flags found
 * by GetCollitionObjects are shared state that the dig checks read in the same step. Animator
 * parameters mirror input, facing, speed and dig state, and Update picks the sprite material for
 * the playing clip.
 */
using UnityEngine;
using InControl;
using System.Collections;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Set by OnPauseGame and OnResumeGame; while true, FixedUpdate only refreshes contact state
    /// and applies no input or force.
    /// </summary>
    bool m_bPaused = false;

    //Ground References
    GameObject groundGameObject = null;
    /// <summary>
    /// Side blocks found by the left and right rays. Each is set to null once a dig on it starts,
    /// so it cannot be dug twice before the next raycast refills it.
    /// </summary>
    GameObject tunnelLeftGameObject = null;
    GameObject tunnelRightGameObject = null;
    /// <summary>
    /// Cached in Awake; receives an impact speed each time a contact ray goes from no hit to a hit.
    /// </summary>
    HealthComponent m_HealthComponent;

    //Time elapsed since start
    float m_Timer = 0f;

    //player Direction
    Vector2 m_Direction;
    /// <summary>
    /// Raw input, including any downward part, kept only to size the selection gizmo line.
    /// </summary>
    Vector3 m_DirectionVector;
    //Used for animator controller
    Animator m_Animator;
    /// <summary>
    /// Fetched lazily by Flip and by the dig facing code; UpdateClipMaterial looks the renderer up
    /// on its own.
    /// </summary>
    SpriteRenderer m_SpriteRenderer;

    /// <summary>
    /// Parallel arrays: the clip at index i uses the material at index i, so m_Materials needs an
    /// entry for every clip index that can match.
    /// </summary>
    [Header("Clip To Material Pairing")]
    public Material[] m_Materials;
    public AnimationClip[] m_AnimationClips;
    /// <summary>
    /// Mask for the down, left and right rays; the up ray uses only the Terrain layer.
    /// </summary>
    [Header("Ground Detection")]
    [SerializeField]
    LayerMask whatIsGround;

    /// <summary>
    /// Multipliers applied to the normalized input direction, so vertical thrust is stronger than
    /// horizontal.
    /// </summary>
    float verticalThrust = 8f;
    float horizontalThrust = 6f;

	/// <summary>
	/// Reach in world units of all four contact rays, measured from the transform position.
	/// </summary>
	public float rayLength = 0.26f;

    [Header("DEBUG")]
    public bool m_IsGrounded = false;

    /// <summary>
    /// Starts facing left and is kept in step with the animator's bFaceLeft bool and the sprite's
    /// flipX.
    /// </summary>
    public bool m_IsFacingLeft = true;
    public bool m_IsGroundedLeft = false;
    public bool m_IsGroundedRight = false;
    public bool m_IsGroundedUp = false;
    /// <summary>
    /// Rigidbody2D velocity sampled at the end of the last free-moving physics step. It is not
    /// refreshed during digs or pauses, so impact checks then use the older value.
    /// </summary>
    public Vector2 m_MoveSpeed = new Vector2(0.0f, 0.0f);
    /// <summary>
    /// Degrees from Atan2(-x, -y): straight down input gives 0, right gives -90, left gives 90 and
    /// up gives 180. It keeps its last value while input is zero.
    /// </summary>
    public float diggerInputRotation;

	/// <summary>
	/// Non-null only while a dig is in progress; FixedUpdate uses it to choose between the dig and
	/// movement branches.
	/// </summary>
	DigKeyframe m_DigKeyframe = null;

    public Inventory GetInventory()
    {
        // Searches for the Inventory-tagged object on every call rather than caching it.
        GameObject inventory = GameObject.FindGameObjectWithTag("Inventory");
        Inventory script = inventory.GetComponent<Inventory>();

        return script;
    }

    public float GetSpeed()
    {
        // Horizontal speed only, without sign.
        return Mathf.Abs(m_MoveSpeed.x);
    }

    public Vector2 GetDirectionSpeed()
    {
        return m_MoveSpeed;
    }

    public bool OnGround()
    {
        return m_IsGrounded;
    }

    public bool IsDigging()
    {
        // Reads the animator bool that StartDig sets and the movement branches of FixedUpdate
        // clear.
        return m_Animator.GetBool("Digging");
    }

    void Awake()
    {
        m_HealthComponent = GetComponent<HealthComponent>();
    }
    
    // Use this for initialization
    void Start()
    {
        m_Animator = gameObject.GetComponent<Animator>();
        // Pushes the starting facing to the animator so the first pose matches m_IsFacingLeft.
        m_Animator.SetBool("bFaceLeft", m_IsFacingLeft);
    }

    /// <summary>
    /// Scans the clips in order for one named like the current clip and applies the paired
    /// material. If nothing matches, including when no clip is playing, the material is left as it
    /// is.
    /// </summary>
    private void UpdateClipMaterial()
    {
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            string animClipName = GetCurrentAnimationClipName();

            int index = 0;

            foreach (AnimationClip clip in m_AnimationClips)
            {
                if (clip.name == animClipName)
                {
                    spriteRenderer.material = m_Materials[index];
                    break;
                }

                index++;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        m_Timer += Time.deltaTime;

        // Runs every frame so the material follows animator transitions.
        UpdateClipMaterial();
    }

    public void DisableEffects()
    {
    }
    
    /// <summary>
    /// Toggles rather than sets, so two calls restore the original facing. The animator bool and
    /// flipX only stay consistent if they start consistent.
    /// </summary>
    public void Flip()
    {
        if (m_SpriteRenderer == null)
        {
            m_SpriteRenderer = GetComponent<SpriteRenderer>();
        }

        m_IsFacingLeft = !m_IsFacingLeft;

        m_Animator.SetBool("bFaceLeft", m_IsFacingLeft);
        m_SpriteRenderer.flipX = !m_SpriteRenderer.flipX;
    }

    public void OnRevive()
    {
        // Ends any dig in progress so the body returns to dynamic physics after revival.
        if(m_DigKeyframe != null)
        {
            EndDig();
        }
    }

    /// <summary>
    /// Physics-rate driver: it handles the pause guard, pushes input to the animator, and then runs
    /// either dig interpolation or ray checks, dig start and thrust.
    /// </summary>
    void FixedUpdate()
    {        
        //Don't update when game is paused
        if (Time.timeScale == 0.0f || m_bPaused == true)
        {
            // Contacts stay current while paused, so grounded flags and tunnel blocks are valid on
            // resume.
            GetCollitionObjects();
            return;
        }

        //Gather input from unity or mobile touch
        InputDevice inputDevice = InputManager.ActiveDevice;
        Vector3 directionInput = new Vector3(inputDevice.Direction.X, inputDevice.Direction.Y, 0f);

        m_Animator.SetFloat("InputX", directionInput.x);
        m_Animator.SetFloat("InputY", directionInput.y);

        // Zero input sends 0, the same value the formula below gives for straight down.
        if (directionInput.x == 0 && directionInput.y == 0)
        {
            m_Animator.SetFloat("DiggerDirectionAngle", 0f);
        }
        else
        {
            diggerInputRotation = Mathf.Atan2(-directionInput.x, -directionInput.y) * Mathf.Rad2Deg;
            m_Animator.SetFloat("DiggerDirectionAngle", diggerInputRotation);
        }

		//Update digging location.
		if (m_DigKeyframe != null) 
		{
			// Inside FixedUpdate, Time.deltaTime is the fixed step, so dig timing follows physics
			// steps.
			m_DigKeyframe.m_Elapsed += Time.deltaTime;

			// Progress is capped at 1. For example, with m_Time 0.5 and 0.4 elapsed, t is 0.8,
			// which triggers removal of the block below.
			float t = Mathf.Min(1F, m_DigKeyframe.m_Elapsed / m_DigKeyframe.m_Time);
			Vector2 newPosition = Vector2.Lerp(m_DigKeyframe.m_Src, m_DigKeyframe.m_Dst, t);

			// Written straight to the transform because the body is kinematic for the whole dig; z
			// is preserved.
			gameObject.transform.position = new Vector3(newPosition.x, newPosition.y, gameObject.transform.position.z);

            Vector2 tmpVec = m_DigKeyframe.m_Dst - m_DigKeyframe.m_Src;
            tmpVec.Normalize();

            float ang = Mathf.Atan2(tmpVec.y, tmpVec.x);
            // The travel angle is shifted by -90, so a rightward dig gives -90, leftward gives 90,
            // and downward gives -180.
            float angDeg = ang * Mathf.Rad2Deg - 90;
            
            // Only sideways digs force a facing; downward digs keep the current one.
            if(!m_Animator.GetBool("DiggingDown"))
            {
                if(angDeg < 0)
                {
                    m_IsFacingLeft = false;

                    m_Animator.SetBool("bFaceLeft", m_IsFacingLeft);

                    if (m_SpriteRenderer == null)
                    {
                        m_SpriteRenderer = GetComponent<SpriteRenderer>();
                    }

                    // A flipped sprite here means facing right, matching bFaceLeft false.
                    m_SpriteRenderer.flipX = true;
                }
                else
                {
                    m_IsFacingLeft = true;

                    m_Animator.SetBool("bFaceLeft", m_IsFacingLeft);

                    if (m_SpriteRenderer == null)
                    {
                        m_SpriteRenderer = GetComponent<SpriteRenderer>();
                    }

                    m_SpriteRenderer.flipX = false;
                }

            }

			//Start Digging
			if( t >= 0.8F && m_DigKeyframe.m_bDug == false)
			{            
				// The block is removed once, at 80% of the travel; m_bDug guards against repeating
				// it on later steps.
				GameObject playfield = GameObject.FindGameObjectWithTag ("PlayField");

				playfield.GetComponent<PlayfieldController> ().DigBlockAtLocation (m_DigKeyframe.m_Dst);
				m_DigKeyframe.m_bDug = true;
			}

			//Finish Digging
			if (t >= 1F) 
			{
                // Reaching the target hands the body back to physics through EndDig.
                EndDig ();
			}

		//Movement logic
		} 
		else
		{
			// The ground and tunnel objects read below come from this refresh.
			GetCollitionObjects();

			if(m_MoveSpeed.y > 0.1f)
			{
				// Rising faster than 0.1 clears the dig animation.
				m_Animator.SetBool("Digging", false);
			}

			// After a sideways dig, falling faster than 0.1 clears it; a downward dig keeps it.
			if(m_Animator.GetBool("Digging") && !m_Animator.GetBool("DiggingDown") && m_MoveSpeed.y < -0.1f)
			{
				m_Animator.SetBool("Digging", false);
			}

            //Digging Raycast
            if (m_IsGrounded)
            {
                // Once centered downward input qualifies, sideways checks are skipped for this
                // step, even if the block below turns out not to be diggable.
                bool bTriedDigDown = false;

                Vector2 tmpVec = new Vector2(directionInput.x, directionInput.y);
                tmpVec.Normalize();

                // Radians: 0 is up, π/2 is right, -π/2 is left, and ±π is down. Zero input stays
                // zero after Normalize, and Atan2(0, 0) gives 0 (up), so no dig starts.
                float currentDiggerAngle = Mathf.Atan2(tmpVec.x, tmpVec.y);
                Vector2 playerPos = GetComponent<Rigidbody2D>().position;

                //Remember, the sprite sheet origin is at the bottom left, bottom left of the player
                float xOffset = Mathf.Floor(playerPos.x);
                // Flooring finds the origin of the cell holding the player, assuming one-unit
                // cells.
                float yOffset = Mathf.Floor(playerPos.y);

                //Position within the current cell
                float x = playerPos.x - xOffset; //0.0f to 1.0f, center = 0.5f
                float y = playerPos.y - yOffset; //bottom = 0.0f, center = 0.5f, top = 1.0f

                // Tunnelling needs nearly full horizontal input (|x| above 0.9), and digging down
                // needs y below -0.5.
                const float MINIMUM_INPUT = 0.90f;
                const float DOWN_MINIMUM_INPUT = -0.50f;

                const float RIGHT_DIGGER_ANGLE_MIN = 1.1775f;
                // A window of about ±22.5° around π/2 (1.1775 to 1.9625); the left window mirrors
                // it around -π/2.
                const float RIGHT_DIGGER_ANGLE_MAX = 1.9625f;

                const float LEFT_DIGGER_ANGLE_MIN = -1.9625f;
                const float LEFT_DIGGER_ANGLE_MAX = -1.1775f;

                //Straight down is where atan flips between -PI and PI
                //Up = 0; Right = PI/2; Left = -PI/2
                const float DIGGER_BOTTOM_MINIMUM_ANGLE = -2.7475f;
                // About 7π/8, so angles beyond it on either side lie within roughly 22.5° of
                // straight down.
                const float DIGGER_BOTTOM_MAXIMUM_ANGLE = 2.7475f;

                // Digging down needs a Terrain block under the player; OneWayTerrain alone leaves
                // this null.
                if (groundGameObject)
                {
                    //Check angle
                    if (currentDiggerAngle > DIGGER_BOTTOM_MAXIMUM_ANGLE || currentDiggerAngle < DIGGER_BOTTOM_MINIMUM_ANGLE)
                    {
                        // Player movement
                        // Horizontal == Player in the middle
                        if (x >= 0.25 && x <= 0.75 && directionInput.y < DOWN_MINIMUM_INPUT)
                        {
                            bTriedDigDown = true;

                            //Player Confirmed Digging down
                            Vector2 diggingLocation = new Vector2(groundGameObject.transform.position.x, groundGameObject.transform.position.y - 0.2f);

                            GameObject playfield = GameObject.FindGameObjectWithTag("PlayField");
                            PlayfieldController playfieldController = playfield.GetComponent<PlayfieldController>();

                            if (playfieldController.CheckIsDiggable(diggingLocation) == true)
                            {
                                //Start Digging
                                StartDig(groundGameObject, diggingLocation, true);
                                // Cleared so the same block is not dug again before the next
                                // raycast.
                                groundGameObject = null;
                            }
                        }
                    }
                }

                if (!bTriedDigDown)
                {
                    // Find tunnel object
                    if (y >= 0.25 && y <= 0.75)
                    {
                        //Possible tunnel directions
                        if (tunnelLeftGameObject && m_IsGroundedLeft &&
                            directionInput.x < -MINIMUM_INPUT &&
                            currentDiggerAngle < LEFT_DIGGER_ANGLE_MAX && currentDiggerAngle > LEFT_DIGGER_ANGLE_MIN)
                        {
                            //Face left
                            if (m_IsFacingLeft == false)
                            {
                                // Turns to face the dig before it starts so the animation matches.
                                Flip();
                            }

                            // Target is 0.2 past the left block's transform position, at the
                            // player's current height, so the dig slides horizontally.
                            Vector2 diggingLocation = new Vector2(tunnelLeftGameObject.transform.position.x - 0.2f, GetComponent<Rigidbody2D>().position.y);

                            GameObject playfield = GameObject.FindGameObjectWithTag("PlayField");
                            PlayfieldController playfieldController = playfield.GetComponent<PlayfieldController>();

                            if (playfieldController.CheckIsDiggable(diggingLocation) == true)
                            {
                                //Start Digging
                                StartDig(tunnelLeftGameObject, diggingLocation, false);

                                //prevent double dig
                                tunnelLeftGameObject = null;
                            }
                        }
                        else if (tunnelRightGameObject && m_IsGroundedRight &&
                                directionInput.x > MINIMUM_INPUT &&
                                currentDiggerAngle > RIGHT_DIGGER_ANGLE_MIN && currentDiggerAngle < RIGHT_DIGGER_ANGLE_MAX)
                        {
                            //Face right
                            if (m_IsFacingLeft == true)
                            {
                                Flip();
                            }

                            // Mirror of the left case: 0.2 past the right block's position at the
                            // current height.
                            Vector2 diggingLocation = new Vector2(tunnelRightGameObject.transform.position.x + 0.2f, GetComponent<Rigidbody2D>().position.y);

                            GameObject playfield = GameObject.FindGameObjectWithTag("PlayField");
                            PlayfieldController playfieldController = playfield.GetComponent<PlayfieldController>();

                            if (playfieldController.CheckIsDiggable(diggingLocation) == true)
                            {
                                //Start Digging
                                StartDig(tunnelRightGameObject, diggingLocation, false);

                                //prevent double dig
                                tunnelRightGameObject = null;
                            }
                        }
                        else
                        {
                            // No sideways dig qualified, so the dig animation is cleared.
                            m_Animator.SetBool("Digging", false);
                        }
                    }
                    else
                    {
                        m_Animator.SetBool("Digging", false);
                    }
                }
            }

            m_DirectionVector = new Vector3(directionInput.x, directionInput.y, 0f);

            // Digger cannot go backwards up towards the surface
			if (directionInput.y < 0f)
			{
				// Only the downward part is dropped. For example, (0.7, -0.7) becomes (0.7, 0),
				// which normalizes to (1, 0) for full horizontal thrust.
				directionInput.y = 0f;
			}

			m_Direction = new Vector2(directionInput.x, directionInput.y);
			// Diagonal input becomes a unit vector: (1, 1) gives about (0.707, 0.707) and a force
			// of about (4.24, 5.66). Zero input stays zero and adds no force.
			m_Direction.Normalize();

            Vector2 force = new Vector2(m_Direction.x * horizontalThrust, m_Direction.y * verticalThrust);
			GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Force);
                
			// AddForce takes effect in the following physics simulation, so this is the velocity
			// before this step's force.
			m_MoveSpeed = GetComponent<Rigidbody2D>().velocity;
			m_Animator.SetFloat("Speed", Mathf.Abs (m_MoveSpeed.x));
			m_Animator.SetFloat("xSpeed", m_MoveSpeed.x);
			m_Animator.SetFloat("ySpeed", m_MoveSpeed.y);
		}
	}

    /// <summary>
    /// Waits the given scaled seconds, then destroys the object; it has to be run through
    /// StartCoroutine.
    /// </summary>
    IEnumerator DestroyGameObjectWithDelay(GameObject go, float delay)
    {
		yield return new WaitForSeconds(delay);
		Destroy(go);
	}

	/// <summary>
	/// Begins a dig toward pos: it sets the animator flags, notifies TempComponent, builds the
	/// keyframe, and then makes the body kinematic and pre-digs the target block.
	/// </summary>
	void StartDig(GameObject go, Vector2 pos, bool bDiggingDown)
	{
		GameObject playfield = GameObject.FindGameObjectWithTag ("PlayField");

		m_Animator.SetBool("Digging", true);

		TempComponent tempScript = GetComponent<TempComponent> ();
		tempScript.Message_StartDig ();

        m_Animator.SetBool("DiggingDown", bDiggingDown);
		
		m_DigKeyframe = new DigKeyframe ();
		m_DigKeyframe.m_Elapsed = 0F;

		float digTime = DiggerUpgrades.GetUpgradeValueByItem("digger_drill_upgrade");
		// Duration is the drill upgrade value plus depth divided by the temp upgrade value. For
		// example, drill 0.5, depth 10 and temp 20 give 0.5 + 0.5 = 1.0 seconds.
		digTime += GetDepth () / DiggerUpgrades.GetUpgradeValueByItem ("digger_temp_upgrade");

		//Inventory stuff
		Inventory inventory = GetInventory();

		// Uses the unclamped time, so a slow dig of 3 seconds or more triggers the tutorial once.
		// The inventory flag records that it was shown, and every GameObject is offered
		// OnTutorialDrill without requiring a receiver.
		if (digTime >= 3 && inventory["show_drill_tutorial"] == 0)
		{
			inventory["show_drill_tutorial"] = 1;

            Object[] objs = FindObjectsOfType(typeof(GameObject));

			foreach (GameObject g in objs) 
			{
				g.SendMessage("OnTutorialDrill", SendMessageOptions.DontRequireReceiver);
			}
		}

		digTime = Mathf.Max (0.25f, digTime);
		// Clamped to 0.25–2 seconds: 3.4 becomes 2 and 0.1 becomes 0.25.
		digTime = Mathf.Min (2F, digTime);

		m_DigKeyframe.m_Time = digTime;
		m_DigKeyframe.m_bDug = false;
		// Interpolation starts from the body's current position.
		m_DigKeyframe.m_Src = GetComponent<Rigidbody2D>().position;
		m_DigKeyframe.m_Dst = pos;

		//Change base physics body to kinematic.
		GetComponent<Rigidbody2D>().isKinematic = true;

		//Pre-base Dig
		playfield.GetComponent<PlayfieldController>().PreDigBlockAtLocation(m_DigKeyframe.m_Dst);
	}

	/// <summary>
	/// Reads the depth stored in the inventory under "digger_depth" as a float.
	/// </summary>
	float GetDepth()
	{
		Inventory inventory = GetInventory();
		return (float)inventory["digger_depth"];
	}

	/// <summary>
	/// Ends a dig. The body is synced to the interpolated transform position before it becomes
	/// dynamic again, so physics resumes from the spot where the dig ended.
	/// </summary>
	void EndDig()
	{
        // Only DiggingDown is cleared here; Digging is cleared later by the movement branches of
        // FixedUpdate.
        m_Animator.SetBool("DiggingDown", false);

		m_DigKeyframe = null;

		//Put player back into position before reverting to RB
		GetComponent<Rigidbody2D>().position = gameObject.transform.position;
		// Starting at rest stops any leftover motion from carrying over into the first free step.
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		GetComponent<Rigidbody2D>().inertia = 0;
		GetComponent<Rigidbody2D>().isKinematic = false;

		TempComponent tempScript = GetComponent<TempComponent> ();
		// Paired with Message_StartDig in StartDig.
		tempScript.Message_EndDig ();
	}

    /// <summary>
    /// Casts rays down, right, left and up to refresh grounded flags and candidate blocks. Each ray
    /// reports an impact to HealthComponent only on the step it first finds a hit.
    /// </summary>
    void GetCollitionObjects()
    {
        RaycastHit2D[] hit = null;

        // RaycastAll sees every stacked hit. Terrain supplies the ground block, while
        // OneWayTerrain grounds the player without supplying one.
        hit = Physics2D.RaycastAll(transform.position, Vector2.down, rayLength, whatIsGround);
        if (hit.Length > 0)
        {
            // If there are hits but none on either named layer, m_IsGrounded keeps its previous
            // value.
            bool terrainFounded = false;
            foreach (var hit2d in hit)
            {
                if (hit2d.collider.gameObject.layer == LayerMask.NameToLayer("Terrain"))
                {
                    groundGameObject = hit2d.collider.gameObject;

                    // Landing damage uses the last sampled vertical speed and fires only on the
                    // step the player becomes grounded.
                    if (m_IsGrounded == false)
                    {
                        //Collision velocity, speed at which player hit the ground
                        float tmpVelocity = Mathf.Abs(m_MoveSpeed.y);

                        m_HealthComponent.OnEnvironmentImpact(tmpVelocity);

                        SoundSource2D.PlaySound("DiggerBump");
                    }

                    m_IsGrounded = true;
                    terrainFounded = true;
                }
                else if(hit2d.collider.gameObject.layer == LayerMask.NameToLayer("OneWayTerrain"))
                {
                    m_IsGrounded = true;
                }
            }

            if (!terrainFounded)
            {
                groundGameObject = null;
            }
        }
        else
        {
            m_IsGrounded = false;
            groundGameObject = null;
        }

        // Any collider in the mask counts; the one hit becomes the right tunnel candidate.
        RaycastHit2D sideHit = Physics2D.Raycast(transform.position, Vector2.right, rayLength, whatIsGround);
        if (sideHit.collider != null)
        {
            if (m_IsGroundedRight == false)
            {
                //Collision velocity, speed at which player hit the ground
                float tmpVelocity = Mathf.Abs(m_MoveSpeed.x);

                m_HealthComponent.OnEnvironmentImpact(tmpVelocity);
            }

            m_IsGroundedRight = true;
            tunnelRightGameObject = sideHit.collider.gameObject;
        }
        else
        {
            m_IsGroundedRight = false;
            tunnelRightGameObject = null;
        }

        //Possible tunnels
        sideHit = Physics2D.Raycast(transform.position, Vector2.left, rayLength, whatIsGround);
        if (sideHit.collider != null)
        {
            if (m_IsGroundedLeft == false)
            {
                //Collision velocity, speed at which player hit the ground
                float tmpVelocity = Mathf.Abs(m_MoveSpeed.x);

                m_HealthComponent.OnEnvironmentImpact(tmpVelocity);
            }

            m_IsGroundedLeft = true;
            tunnelLeftGameObject = sideHit.collider.gameObject;
        }
        else
        {
            m_IsGroundedLeft = false;
            tunnelLeftGameObject = null;
        }

        // The up ray checks only the Terrain layer and is used here only for impact reporting.
        sideHit = Physics2D.Raycast(transform.position, Vector2.up, rayLength, 1 << LayerMask.NameToLayer("Terrain"));
        if (sideHit.collider != null)
        {
            if (m_IsGroundedUp == false)
            {
                //Collision velocity, speed at which player hit the ground
                float tmpVelocity = Mathf.Abs(m_MoveSpeed.y);

                m_HealthComponent.OnEnvironmentImpact(tmpVelocity);
            }

            m_IsGroundedUp = true;
        }
        else
        {
            m_IsGroundedUp = false;
        }

        // Keeps the animator's grounded state in step after every refresh.
        m_Animator.SetBool("OnGround", m_IsGrounded);
    }

    public string GetCurrentAnimationClipName()
    {
        // Reads layer 0 only and takes its first clip; the name is empty when no clip info is
        // returned.
        AnimatorClipInfo[] myAnimatorClip = m_Animator.GetCurrentAnimatorClipInfo(0);
        string tmpName = string.Empty;

        if (myAnimatorClip.Length > 0)
        {
            tmpName = myAnimatorClip[0].clip.name;
        }

        return tmpName;
    }

	public void PlayCollectDigginEffect(Vector3 loc, string digginName, bool bDestory)
	{
		// Looks up the Player-tagged object and forwards the call to its child
		// ReceiveDigginEffectMgr; both branches pass bDestory through unchanged.
		GameObject target = GameObject.FindGameObjectWithTag ("Player");
		ReceiveDigginEffectMgr effect = target.GetComponentInChildren<ReceiveDigginEffectMgr> ();

		if (bDestory)
		{
			effect.SpawnGatherDiggin (loc, digginName, true);
		}
		else
		{
			effect.SpawnGatherDiggin (loc, digginName, false);
		}
	}
    
    void OnCollisionEnter2D(Collision2D coll)
    {
    }

    void OnDrawGizmosSelected()
    {
        Vector3 pos = transform.position;
        Gizmos.color = new Color(255, 255, 0);

        // Sin and cos of the stored angle give the vector (-x, -y) of the input direction, so
        // subtracting it points the line along the input. For example, right input gives -90°, the
        // vector (-1, 0), and a line toward +x.
        Vector3 diggerInputVec = new Vector3(Mathf.Sin(Mathf.Deg2Rad * diggerInputRotation), Mathf.Cos(Mathf.Deg2Rad * diggerInputRotation), 0);
        Vector3 diggerInputDirection = diggerInputVec.normalized;

        // Line length equals the raw input magnitude, so zero input draws nothing visible.
        Gizmos.DrawLine(pos, pos - (diggerInputDirection * 1.0f * m_DirectionVector.magnitude));
    }

    void OnDrawGizmos()
    {
    }
    
    void OnGUI()
    {
        
    }

    void OnPauseGame()
    {
        m_bPaused = true;
    }

    void OnResumeGame()
    {
        m_bPaused = false;
    }

    public void OnDeath(string reasonForDeath)
    {
        // On death it shows the explosion parented to the player, removes the block at the
        // player's position, and then pauses movement.
        m_Animator.SetBool("Dead", true);

        GameObject player = GameObject.FindGameObjectWithTag("Player");

        GameObject explosionClone = (GameObject)Instantiate(Resources.Load("DiggerExplode"), player.transform.position, Quaternion.identity);

        explosionClone.transform.parent = player.gameObject.transform;

        SoundSource2D.PlaySound("DynamiteBoom");

        GameObject playfield = GameObject.FindGameObjectWithTag("PlayField");

        playfield.GetComponent<PlayfieldController>().DigBlockAtLocation(player.transform.position);
        
        OnPauseGame();
    }

    public void OnWinGame()
    {
        // Pauses first so FixedUpdate stops rewriting the animator values zeroed below.
        OnPauseGame();

        m_Animator.SetFloat("Speed", 0.0f);
        m_Animator.SetFloat("xSpeed", 0.0f);
        m_Animator.SetFloat("ySpeed", 0.0f);

        m_Animator.SetFloat("InputX", 0.0f);
        m_Animator.SetFloat("InputY", 0.0f);

        m_Animator.SetBool("Win", true);
    }

	/// <summary>
	/// State for one dig: source and target points, duration and elapsed time in seconds, and
	/// whether the target block has been removed yet.
	/// </summary>
	class DigKeyframe
	{
		public Vector2 m_Dst;
		public Vector2 m_Src;

		public float m_Time;
		public float m_Elapsed;
		
		public bool m_bDug;
	}
}
