/*
 * Shows a short pop animation for a collected or lost item. It picks a prefab from the sibling
 * GameObjectContainer by name, ignoring case, and instantiates it in front of the scene. It then
 * runs a DOTween scale sequence and destroys the instance after 3 seconds. Lost items get an extra
 * downward move before they vanish.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(GameObjectContainer))]
public class ReceiveDigginEffectMgr : MonoBehaviour {

    #region Member Variables

    private GameObjectContainer mGameObjectContainer;
    private GameObject m_Player;

    #endregion Member Variables

    #region Public Member Function

    void Start () { 
        mGameObjectContainer = GetComponent<GameObjectContainer>();
        m_Player = GameObject.FindGameObjectWithTag("Player");
    }
	
	void PlayEffect(GameObject obj)
	{
        // Scale goes from 0.4 up to 1 and back to 0.4, then shrinks to 0. That takes one second in
        // total, well within the 3-second destroy.
        obj.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        var seq = DOTween.Sequence();
        seq.Append(obj.transform.DOScale(1.0f, 0.25f))
            .Append(obj.transform.DOScale(0.4f, 0.25f))
            .Append(obj.transform.DOScale(0.0f, 0.5f));
    }

    
    void PlayLostEffect(GameObject obj)
    {
        // This follows the same pop, with a one-second move inserted before the shrink, for two
        // seconds in total.
        obj.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        var seq = DOTween.Sequence();
        seq.Append(obj.transform.DOScale(1.0f, 0.25f))
            .Append(obj.transform.DOScale(0.4f, 0.25f))
            .Append(obj.transform.DOLocalMoveY(obj.transform.position.y - 1f ,1f, false))
            .Append(obj.transform.DOScale(0.0f, 0.5f));
    }

    public void SpawnGatherDiggin(Vector3 position, string digginName , bool bLostDiggin = false)
    {
        GameObject prefab = null;

        bool bFoundPrefab = false;
        // The first entry whose name matches, ignoring case, is used.
        foreach (GameObject obj in mGameObjectContainer.m_GameObjects)
        {
            if (obj.name.ToLower() == digginName.ToLower())
            {
                prefab = obj;
                bFoundPrefab = true;
                break;
            }
        }

        if (bFoundPrefab)
        {
            // The -5 z offset places the item in front of objects at z = 0.
            GameObject gatherDiggin = Instantiate(prefab , position + new Vector3(0 , 0 , -5), Quaternion.identity);
            SpriteRenderer sprite = gatherDiggin.GetComponent<SpriteRenderer>();
            // This requires a SpriteRenderer on the prefab.
            sprite.sortingOrder = 2;

            if (bLostDiggin == false)
            {
                PlayEffect(gatherDiggin);
            }
            else
            {
                PlayLostEffect(gatherDiggin);
            }

            Destroy(gatherDiggin , 3);
        }
        else
        {
            // When there is no match, nothing is spawned and only an error is logged.
            Debug.LogError("Faild to find " + digginName);
        }
    }
    #endregion Public Member Function
}
