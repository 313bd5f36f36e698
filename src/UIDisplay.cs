/*
 * Copies game state into the HUD every frame: health, ultimate stacks, experience, score and a
 * stats line. Each widget is checked for null, so scenes can assign only some of them. Values are
 * read from Health, Ultimate, UIManager, Shooter and GameManager, and none of them are changed
 * here.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIDisplay : MonoBehaviour
{
    [Header("HP")]
    [SerializeField] Slider healthSlider;
    [SerializeField] Health health;
    [Header("Score")]
    UIManager uiManager;
    [SerializeField] TextMeshProUGUI scoreText;
    [Header("Ultimate")]
    [SerializeField] Slider ultimateSlider;
    [SerializeField] Ultimate ultimate;
    [Header("EXP")]
    [SerializeField] Slider expSlider;
    [SerializeField] TextMeshProUGUI expMaxText;
    GameManager gameManager;

    [Header("Info")]
    [SerializeField] TextMeshProUGUI playerInfoText;
    [SerializeField] Shooter shooter;
    [SerializeField] GameObject damageDealer;
    [SerializeField] Health healthScript;
    private void Awake()
    {
        uiManager = FindObjectOfType<UIManager>();
        ultimate = FindObjectOfType<Ultimate>();
        gameManager = FindObjectOfType<GameManager>();
    }
    void Start()
    {
        if (healthSlider != null)
        {
            // The slider's maximum is the health at Start, so the bar is full only if the player
            // begins at full health.
            healthSlider.maxValue = health.GetHealth();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
        if (damageDealer == null) 
        {
            // Shooter names pooled projectiles "Player_Projecttile"; GameObject.Find returns only
            // active objects, so this stays null until a shot is in flight.
            damageDealer = GameObject.Find("Player_Projecttile");
        }
        UIUpdate();

        if (expSlider != null)
        {
            // Refreshed every frame so the bar follows any change to expRequire.
            expSlider.maxValue = GameManager.instance.expRequire;
        }
    }

    private void UIUpdate()
    {
        
        if (expSlider != null)
        {
            // Past maxLevel the bar is pinned full, recolored and labeled as full instead of
            // showing kills.
            if (GameManager.instance.level > GameManager.instance.maxLevel)
            {
                expSlider.value = GameManager.instance.expRequire;
                expSlider.fillRect.GetComponent<Image>().color = new Color(0.57f, 0, 1, 1);
                expMaxText.text = "EXP FULL";
            }
            else
            {
                expSlider.value = gameManager.GetExpKillCount();
            }
        }


        if (ultimateSlider != null)
        {
            ultimateSlider.value = ultimate.GetUlitmateStack();
        }
        if(healthSlider != null)
        {
            healthSlider.value = health.GetHealth();
        }
        if(scoreText != null)
        {
            // Pads to nine digits, e.g. 1234 shows as 000001234.
            scoreText.text = uiManager.GetScore().ToString("000000000");
        }
        if(playerInfoText != null)
        {
            // Until a projectile is found, damage comes from the selected character's entry in
            // GameManager; after that it comes from the found projectile's DamageDealer.
            if (damageDealer == null)
            {
                playerInfoText.text = "PlayerDamage : " + GameManager.instance.damageDealer[GameManager.instance.selecteIndex].GetDamage().ToString() + "   AttackSpeed : " + shooter.GetProjectileSpeed().ToString() + "  FireRate : " + shooter.GetProjecttileFireRate().ToString() + "  HP : " + healthScript.GetHealth().ToString() + " Level : " + GameManager.instance.level.ToString();
            }
            else
            {
                playerInfoText.text = "PlayerDamage : " + damageDealer.GetComponent<DamageDealer>().GetDamage().ToString() + "   AttackSpeed : " + shooter.GetProjectileSpeed().ToString() + "  FireRate : " + shooter.GetProjecttileFireRate().ToString() + "  HP : " + healthScript.GetHealth().ToString() + " Level : " + GameManager.instance.level.ToString();
            }
        }
        
    }
}
