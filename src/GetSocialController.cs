using UnityEngine;

/// <summary>
/// Hides its own object on start when the social service is unavailable.
/// </summary>
public class GetSocialController : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Disable Invite button because GetSocial is not installed on the device
        if (!SocialController.GetSocialAvailable())
        {
            // Deactivating the whole object removes the invite button from the UI.
            this.transform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Starts a custom invite flow
    /// </summary>
    public void OnGetSocial()
    {
        SocialController.SendInvite();
    }
}
