/*
 * Slides an end-of-game caption into view. Awake remembers the ContainInsideCamera position and
 * parks it at x -2 with a blank caption. OnDeath, broadcast by GameController on final death, and
 * OnWinGame set the caption text. They then use DOTween to move a helper GameObject from x -2 back
 * to the remembered position over half a second. Once started, Update copies the helper's position
 * into the ContainInsideCamera each frame.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class GameOverTextController : MonoBehaviour {

  ContainInsideCamera               cic = null;
  TextMeshPro                       text = null;
  Vector3                           m_OriginalPosition = Vector3.zero;
  GameObject                        m_TweenLocation = null;
  bool                              m_bStart = false;

  void Awake() {
    cic = GetComponent<ContainInsideCamera>();
    text = GetComponentInChildren<TextMeshPro>();
    m_OriginalPosition = cic.m_Position;
    cic.m_Position = new Vector3(-2, m_OriginalPosition.y, m_OriginalPosition.z);
    // This empty object exists only as a position for DOTween to animate.
    m_TweenLocation = new GameObject();
    text.text = string.Empty;
  }
	void Start () {
  }

  void Update() {
    if (m_bStart) {
      cic.m_Position = m_TweenLocation.transform.position;
    }
  }

  void OnPauseGame() {
  }

  public void OnDeath(string reasonForDeath) {
    m_TweenLocation.transform.position = new Vector3(-2, m_OriginalPosition.y, m_OriginalPosition.z);
    m_TweenLocation.transform.DOMove(m_OriginalPosition, 0.5f);
    text.text = LocalizationData.Localize("Game Over");
    m_bStart = true;
    OnPauseGame();
  }

  public void OnWinGame() {
    m_TweenLocation.transform.position = new Vector3(-2, m_OriginalPosition.y, m_OriginalPosition.z);
    m_TweenLocation.transform.DOMove(m_OriginalPosition, 0.5f);
    text.text = LocalizationData.Localize("You Win");
    m_bStart = true;
    OnPauseGame();
  }
}
