/*
 * Carries a damage value for whatever it hits. Hit deactivates the object, and SetDamage adds
 * value to the existing damage.
 */
using UnityEngine;

public class DamageDealer : MonoBehaviour
{
    [SerializeField] int damage;
    public void Hit()
    {
        gameObject.SetActive(false);
    }

    public int GetDamage()
    {
        return damage;
    }

    public void SetDamage(int value)
    {
        damage += value;
    }
}
