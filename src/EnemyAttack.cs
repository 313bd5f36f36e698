using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyAttack : MonoBehaviour
{

    [SerializeField] GameObject projectilePrefab;
    [SerializeField] float firingRate;
    [SerializeField] float projectileSpeed = 10f;
    [SerializeField] float projectileLifetTime = 2f;
    [SerializeField] float firingRateStart = 0.5f;

    [SerializeField]float firingRateEnd = 1f;
    [Header("AI")]public bool isFiring = true;

    Coroutine firingCoroutine;
    
    GameObject projectile;

    private void Awake()
    {
        // 게임 오브젝트 찾는 거는 한 번만 하는 게 베스트
         projectile = GameObject.Find("Projectile");
    }
    void Update()
    {
            Fire();
    }

    void Fire()
    {
        // Only one firing loop runs per enemy. firingCoroutine is never cleared here, so the loop
        // is not restarted after isFiring turns false.
        if(isFiring && firingCoroutine == null)
        {
            // 반복하려면 일반 메서드가 X
            firingCoroutine = StartCoroutine(FireContinuously());
        }
    }
    
    IEnumerator FireContinuously()
    {
        while (isFiring)
        {
            // Each shot waits a new random interval between firingRateStart and firingRateEnd,
            // e.g. 0.5–1 s.
            firingRate = Random.Range(firingRateStart, firingRateEnd);
            GameObject bullet = Instantiate(projectilePrefab, transform.position,
                Quaternion.identity, projectile.transform);

            Rigidbody2D body = bullet.GetComponent<Rigidbody2D>();
            if (body != null)
            {
                // Shots travel along the enemy's local down direction.
                body.velocity = -(transform.up * projectileSpeed);
            }
            Destroy(bullet, projectileLifetTime);
            yield return new WaitForSeconds(firingRate);
        }
    }

    public void SetFiringRateEnd(float value)
    {
        // This subtracts from the upper bound instead of setting it. Each call shortens the
        // longest wait between shots, down to firingRateStart.
        firingRateEnd = Mathf.Max(firingRateStart, firingRateEnd - value);
    }
}
