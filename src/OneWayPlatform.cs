/*
 * Switches the object's EdgeCollider2D between solid and trigger. Either of two cases makes it a
 * trigger: a collision whose relative velocity direction points more than a quarter downward, or
 * the active InControl device's direction being held down while touching it. A body leaving the
 * trigger while moving more than a quarter upward makes it solid again. The gizmo draws a red line
 * as wide as the object's x scale.
 */
using UnityEngine;

public class OneWayPlatform : MonoBehaviour {
    private EdgeCollider2D m_Edge;

    public OneWayPlatform() {

    }

    private void Awake() {

    }

    private void OnTriggerExit2D(Collider2D collider) {
        if(collider.attachedRigidbody.velocity.normalized.y > 0.25f) {
            m_Edge.isTrigger = false;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        if(collision.relativeVelocity.normalized.y < -0.25f) {
            m_Edge.isTrigger = true;
        }
    }

    private void OnCollisionStay2D(Collision2D collision) {
        InControl.InputDevice inputs = InControl.InputManager.ActiveDevice;
        float val = inputs.Direction.Vector.y;
        
        if(val < -0.25f) {
            m_Edge.isTrigger = true;
        }
    }

    // Use this for initialization
    void Start() {
        m_Edge = GetComponent<EdgeCollider2D>();
    }

    void OnDrawGizmos() {
        Vector3 pos = transform.position;
        Vector3 scale = transform.localScale;

        Gizmos.color = Color.red;
        Gizmos.DrawLine(new Vector3(pos.x - scale.x / 2.0f, pos.y, pos.z), new Vector3(pos.x + scale.x / 2.0f, pos.y, pos.z));
    }
}
