/*
 * Tracks hit points for a ship and reacts to trigger hits from DamageDealer and Ultimate objects.
 * Damage goes through TakeDamage, which calls Die when health reaches zero. An enemy that dies
 * adds to GameManager's kill counters and the score, then is deactivated. A player that dies plays
 * a death effect, waits two seconds and loads the game-over scene. A player's starting and maximum
 * health come from the template Health selected on GameManager.
 */
using System.Collections;
using UnityEngine;

public class Health : MonoBehaviour
{
    [SerializeField] int health;
    
    int maxHealth;
    [SerializeField] bool isPlayer;
    [SerializeField] bool isAlive = true;
    [SerializeField] Collider2D collider2D;
    GameManager gameManager;
    HitEffect hitEffect;
    CameraShake cameraShake;
    UIManager uiManager;
    LevelManager levelManager;

    [SerializeField] int score = 100;


    private void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
        hitEffect= GetComponent<HitEffect>();
        cameraShake = FindObjectOfType<CameraShake>();
        uiManager = FindObjectOfType<UIManager>();
        levelManager = FindObjectOfType<LevelManager>();
        if (isPlayer)
        {
            // Copies the selected template's current health, so GameManager.instance must already
            // exist when a player ship wakes. maxHealth is set only here, so for enemies it stays
            // 0.
            health = GameManager.instance.health[GameManager.instance.selecteIndex].GetHealth();
            maxHealth = health;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        DamageDealer damageDealer = collision.GetComponent<DamageDealer>();
        Ultimate ultimate = collision.GetComponent<Ultimate>();
        if (damageDealer != null)
        {
            TakeDamage(damageDealer.GetDamage());
            // A projectile is deactivated after it deals damage, while an Ultimate object is left
            // active.
            damageDealer.Hit();
            hitEffect.PlayHitEffect();
            ShakeCamer();
            if (isPlayer)
            {
                gameManager.PlayerHitClip();
            }
        }

        if (ultimate != null)
        {
            TakeDamage(ultimate.GetUltimateDamage());
            hitEffect.PlayHitEffect();
        }
    }


    public void TakeDamage(int damage)
    {
            // A dead ship takes no more damage, so Die runs once.
            if (health <= 0)
            {
                return;
            }
            health -= damage;
            if (health <= 0)
            {
                // Clamps to 0 so that GetHealth never reports negative health.
                health = 0;
                Die();
            }
        
        
    }

    void ShakeCamer()
    {
        if (cameraShake != null && isPlayer)
        {
            cameraShake.Play();
        }
    }

    void Die()
    {
        if (!isPlayer)
        {
            GameManager.instance.killCount++;
            GameManager.instance.expKillCount++;
            uiManager.ModifyScore(score);
            gameManager.EnemyHitClip();
            gameObject.SetActive(false);
        }
        else
        {
            StartCoroutine(PlayerDie());
        }
          
    }

    IEnumerator PlayerDie()
    {
        // isAlive is cleared at once so that CameraShake's post-shake check sees the death. The
        // collider is disabled so that no further triggers arrive during the two-second wait.
        isAlive = false;
        hitEffect.PlayerDieEffect();
        collider2D.enabled = false;
        yield return new WaitForSeconds(2f);
        gameObject.SetActive(false);
        levelManager.LoadGameOver();
    }

    public bool IsAlive()
    {
        return isAlive;
    }

    public void Healing(int health)
    {
        this.health += health;
        if (this.health > maxHealth)
        {
            this.health = maxHealth;
        }
    }

    public int GetHealth()
    {
        return health;
    }

    public int GetMaxHealth()
    {
        return maxHealth;
    }
}
