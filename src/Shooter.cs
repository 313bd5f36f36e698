/*
 * Fires the player's projectiles from a fixed pool built in Awake: poolSize copies of the selected
 * character's prefab, parented under the scene object named "Projectile" and started inactive.
 * Player sets isFiring, and Update starts or stops a single firing coroutine to match. Level-up
 * and power-up calls change the speed and rate fields or restyle every pooled projectile. The Temp
 * fields keep the values from Awake so upgrades can be sized against them.
 */
using System.Collections;
using UnityEngine;

public class Shooter : MonoBehaviour
{
    [SerializeField] float projectileSpeed = 10f;
    [SerializeField] float projectileLifetTime = 2f;
    [SerializeField] float firingRate = 0.2f;
    [SerializeField] int poolSize = 20; // 풀의 크기 설정
    public float projectileSpeedTemp;
    public float firingRateTemp;
    [HideInInspector] public bool isFiring;
    GameObject projectile;
    Coroutine firingCoroutine;
    GameObject[] projectilePool;
    int nextProjectileIndex;
    GameObject projectileGameObejct;
    GameManager audioPlayer;
    Health health;

    private void Awake()
    {
        projectile = GameObject.Find("Projectile");
        audioPlayer = FindObjectOfType<GameManager>();
        health = FindObjectOfType<Health>();
        // Captured before any upgrade, so LevelManager's 10% steps stay the same size however many
        // are taken.
        projectileSpeedTemp = projectileSpeed;
        firingRateTemp = firingRate;
        InitPool();
    }
    void InitPool()
    {
        projectilePool = new GameObject[poolSize];
        for (int i = 0; i < poolSize; i++)
        {
            projectilePool[i] = Instantiate(GameManager.instance.projectilePrefab[GameManager.instance.selecteIndex], projectile.transform);
            projectilePool[i].name = "Player_Projecttile";
            projectilePool[i].SetActive(false);
        }
        return;
    }

    // Update is called once per frame
    void Update()
    {
        Fire();
    }

    private void Fire()
    {
        // Checking firingCoroutine keeps at most one firing loop running however long the button
        // is held.
        if (isFiring && firingCoroutine == null)
        {
            firingCoroutine = StartCoroutine(FireContinuously());
        }
        else if (!isFiring && firingCoroutine != null)
        {
            StopCoroutine(firingCoroutine);
            firingCoroutine = null;
        }
    }

    IEnumerator FireContinuously()
    {
        while (isFiring && health.IsAlive())
        {
            projectileGameObejct = projectilePool[nextProjectileIndex];
            // Round-robin reuse: the index wraps at poolSize, e.g. 19 → 0 with 20. Defaults keep
            // about 10 shots alive (2 s lifetime / 0.2 s rate), under the pool size; if more are
            // alive, the oldest are reused.
            nextProjectileIndex = (nextProjectileIndex + 1) % poolSize;
            projectileGameObejct.SetActive(true);
            projectileGameObejct.transform.position = transform.position;
            //각 Rigidbody의 velocity를 Instantiate(투사체)에 적용
            Rigidbody2D rb = projectileGameObejct.GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                // Velocity follows the shooter's up direction, replacing whatever a reused
                // projectile had.
                rb.velocity = transform.up * projectileSpeed;
            }
            StartCoroutine(DeactivateAfterDelay(projectileGameObejct, projectileLifetTime));
            audioPlayer.PlayShootingClip();
            // firingRate is the delay between shots, so lowering it fires faster.
            yield return new WaitForSeconds(firingRate);
        }
    }

    public void SetDamageUp(int value)
    {
        for (int i = 0; i < poolSize; i++)
        {
            projectilePool[i].GetComponent<DamageDealer>().SetDamage(value);
        }
    }

    IEnumerator DeactivateAfterDelay(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay); //지연
        obj.SetActive(false); //객체 비활성화
    }

    public void SetPowerup(Sprite projecttilePowerUp, Vector3 powerUpScale)
    {
        for(int i = 0; i < poolSize; i++)
        {
            projectilePool[i].GetComponent<SpriteRenderer>().sprite = projecttilePowerUp;
            projectilePool[i].transform.localScale = powerUpScale;
        }
    }
    public void SetDefault()
    {
        for (int i = 0; i < poolSize; i++)
        {
            projectilePool[i].GetComponent<SpriteRenderer>().sprite = GameManager.instance.projectilePrefab[GameManager.instance.selecteIndex].GetComponent<SpriteRenderer>().sprite;
            // Restores the base character sprite from the prefab and unit scale, undoing
            // SetPowerup.
            projectilePool[i].transform.localScale = new Vector3(1,1,1);
        }
    }
        
    public void SetProjectileSpeed(float value) { projectileSpeed += value; }
    public void SetProjecttileFireRate(float value) { firingRate += value; }
    public float GetProjecttileFireRate() { return firingRate; }
    public float GetProjectileSpeed() { return projectileSpeed; }
    public float GetProjecttileFireRateTemp() { return firingRateTemp; }
    public float GetProjectileSpeedTemp() { return projectileSpeedTemp; }
}
