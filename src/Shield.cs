using UnityEngine;

public class Shield : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Runs before the tag check, so damageDealer is null for colliders without a DamageDealer.
        DamageDealer damageDealer = collision.GetComponent<DamageDealer>();
        if (collision.CompareTag("Enemy_Projectile"))
        {
            Destroy(gameObject);
            damageDealer.Hit();
        }
    }
}
