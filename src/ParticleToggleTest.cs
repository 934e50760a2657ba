/*
 * Starts both particle systems at startup and lets a caller switch them on or off together,
 * tracking the state in a public flag.
 */
using UnityEngine;

public class ParticleToggleTest : MonoBehaviour {
    public ParticleSystem Smoke;
    public ParticleSystem Fire;
    public bool bEmmitting = true;
    
	// Use this for initialization
	void Start () 
    {
        Smoke.Play();
        Fire.Play();
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void ToggleEffects()
    {
        // The flag flips first, so it holds the new state; passing true also plays or stops child
        // systems.
        bEmmitting = !bEmmitting;
        if(bEmmitting)
        {
            Smoke.Play(true);
            Fire.Play(true);
        } else
        {
            Smoke.Stop(true);
            Fire.Stop(true);
        }
    }
}
