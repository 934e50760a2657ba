/*
 * Pushes and damages the object tagged "Player" in proportion to how close it is to this object.
 * Both effects scale linearly from full strength at the centre to nothing at RadiusOfBlast.
 */
using UnityEngine;

public class DynamiteDamageComponent : MonoBehaviour
{

    public float RadiusOfBlast = 1.5f;
    public float Damage = 10;
    public float Strangth = 5;

    private Vector3 DirectionVector = Vector3.zero;

    public void ApplyDyanamiteDamageToDigger()
    {
       
        GameObject Digger = GameObject.FindGameObjectWithTag("Player");
        
        Rigidbody2D digger_2d = Digger.GetComponent<Rigidbody2D>();
        
        Vector3 DiggerPosition = new Vector3(Digger.transform.position.x, Digger.transform.position.y, 0);
        
        Vector3 DynamitePosition = new Vector3(transform.position.x, transform.position.y, 0);
        
        Vector3 DirectionVector = DiggerPosition - DynamitePosition;
        
        // For example, at a distance of 0.5 with a radius of 1.5, the factor is 1.0. That gives an
        // impulse of 5 and damage of 10. At 1.5 or farther, both are zero.
        float BlastFactor = (RadiusOfBlast - DirectionVector.magnitude);
        
        BlastFactor = Mathf.Max(0, BlastFactor);
        
        // At a distance of zero, this is the zero vector, so there is no push but damage is at its
        // maximum.
        Vector3 normalized = DirectionVector.normalized;

        digger_2d.AddForce(new Vector2(normalized.x, normalized.y) * Strangth * BlastFactor, ForceMode2D.Impulse);


        Digger.GetComponent<HealthComponent>().ApplyDamage(Damage * BlastFactor);        
    }
}
