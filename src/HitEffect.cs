/*
 * Spawns hit and player-death particle systems at this object's position, under the "Effects"
 * object found in Start. Each copy is destroyed after its duration plus its maximum start
 * lifetime, for example 1 s + 0.5 s = 1.5 s, so its last particles finish first.
 */
using UnityEngine;

public class HitEffect : MonoBehaviour
{
    [SerializeField] ParticleSystem hitEffect;
    [SerializeField] ParticleSystem playerDieEffect;

    GameObject effect;

    void Start()
    {
        effect = GameObject.Find("Effects");
    }

    public void PlayHitEffect()
    {
        if (hitEffect != null)
        {
            ParticleSystem particle = Instantiate(hitEffect, transform.position, Quaternion.identity, effect.transform);
            Destroy(particle.gameObject, particle.main.duration + particle.main.startLifetime.constantMax);
        }
    }


    public void PlayerDieEffect()
    {
        if(playerDieEffect != null)
        {
            ParticleSystem particle = Instantiate(playerDieEffect, transform.position, Quaternion.identity, effect.transform);
            Destroy(particle.gameObject, particle.main.duration + particle.main.startLifetime.constantMax);
        }
    }


}
