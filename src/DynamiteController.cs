/*
 * Counts down a dynamite fuse and then clears a 3x3 block of tiles around the stick, snapped to
 * the tile grid. When the fuse runs out, Explode destroys the tiles, spawns explosion visuals on
 * tiles that were destroyed, and shakes the camera. It also schedules DoDamage after
 * m_DestroyDelay, which clears the same block again and applies blast force and damage to the
 * player. The playfield is found by tag in Start, and both paths do nothing to tiles if it is
 * missing.
 */
using UnityEngine;

public class DynamiteController : MonoBehaviour
{
    public float m_FuseTime = 3.0f;
    public GameObject m_Explosion;
    public float m_DestroyDelay;

    private PlayfieldController m_Playfield;

    void Awake()
    {

    }

    void Start()
    {
        m_Playfield = GetPlayField();

        SoundSource2D.PlaySound("Dynamite_3_Sec");
    }


    PlayfieldController GetPlayField()
    {
        GameObject playfield = GameObject.FindGameObjectWithTag("PlayField");

        if (playfield == null)
        {
            return null;
        }

        return playfield.GetComponent<PlayfieldController>();
    }

    void DoDamage()
    {
        // Play Sound
        SoundSource2D.PlaySound("DynamiteBoom");

        if (m_Playfield == null)
        {
            return;
        }

        Vector2 pos = transform.position;
        // This snaps to the centre of a tile. For example, x = 2.7 floors to 2 and becomes 2.5.
        pos.x = Mathf.Floor(pos.x) + 0.5f;
        pos.y = Mathf.Floor(pos.y) + 0.5f;

        Vector2 explosion_location = new Vector2();

        // Row and column offsets of -1, 0 and 1 cover the 3x3 tiles centred on the dynamite.
        for (int row = -1; row <= 1; ++row)
        {

            explosion_location.y = row;

            for (int col = -1; col <= 1; ++col)
            {
                explosion_location.x = col;


                m_Playfield.DestroyTilesAtLocation(pos + explosion_location);

            }
        }

        // This needs a DynamiteDamageComponent on the same object.
        GetComponent<DynamiteDamageComponent>().ApplyDyanamiteDamageToDigger();
    }

    public void Explode()
    {
        if (m_Playfield == null)
        {
            // Returning early here also skips scheduling DoDamage and the camera shake.
            return;
        }

        Vector2 pos = transform.position;
        pos.x = Mathf.Floor(pos.x) + 0.5f;
        pos.y = Mathf.Floor(pos.y) + 0.5f;

        // Setting the fuse to zero means Update cannot call Explode again. This holds even when
        // Explode was called from outside before the fuse ran out.
        m_FuseTime = 0.0f;

        Invoke("DoDamage", m_DestroyDelay);    
        
        Vector2 explosion_location = new Vector2();

        for (int row = -1; row <= 1; ++row)
        {

            explosion_location.y = row;

            for (int col = -1; col <= 1; ++col)
            {
                explosion_location.x = col;


                // An explosion visual is spawned only on tiles that DestroyTilesAtLocation reports
                // as destroyed.
                if (m_Playfield.DestroyTilesAtLocation(pos + explosion_location) && m_Explosion != null)
                {
                    Instantiate(m_Explosion, pos + explosion_location, Quaternion.Euler(0, 180, 0));
                }

            }
        }

        // This needs a CameraShake component on the same object.
        GetComponent<CameraShake>().TriggerShake(0.5f);
    }


    // Update is called once per frame
    void Update()
    {
        float oldTime = m_FuseTime;


        m_FuseTime -= Time.deltaTime;

        // The explosion fires only on the frame the fuse crosses from positive to zero or below.
        // Later frames keep the value negative and do not trigger it again.
        if (oldTime > 0.0f && m_FuseTime <= 0.0f)
        {
            Explode();
        }
    }

    void OnEnable()
    {
        // Re-enabling resets the fuse to 3 seconds, whatever value was set in the inspector.
        m_FuseTime = 3.0f;
    }
}
