/*
 * Handles scene changes, the main-menu character picker and level-up item choices. Awake finds the
 * player, managers, shooter and health by type, and the public methods act on them and on
 * GameManager.instance. Once a game start is confirmed, isSelect blocks picker moves and the menu,
 * manual and game loads on this instance, while LoadGameOver and SelectItemButton ignore it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    [SerializeField] AudioSource audioSource;
    [SerializeField] GameObject selectLevelUpEvent;
    public GameObject skillPrefab;
    GameManager gameManager;
    UIManager uiManager;
    Player player;
    Shooter shooter;
    Health health;
    bool isSelect;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
        gameManager = FindObjectOfType<GameManager>();
        audioSource = FindObjectOfType<AudioSource>();
        uiManager = FindObjectOfType<UIManager>();
        shooter = FindObjectOfType<Shooter>();
        health = FindObjectOfType<Health>();
    }
    // Start is called before the first frame update
    void Start()
    {
        isSelect = false;
    }

    // Update is called once per frame
    void Update()
    {
        SelectPlayerKeyDown();
    }

    private void SelectPlayerKeyDown()
    {
        // A and D move the picker only while the active scene is named "Main Menu".
        if (SceneManager.GetActiveScene().name == "Main Menu")
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                LeftSelecteButton();
            }
            else if (Input.GetKeyDown(KeyCode.D))
            {
                RightSelecteButton();
            }
        }
    }

    public void LoadMainMenu()
    {
        if (!isSelect)
        {
            SceneManager.LoadScene("Main Menu");
            // PlayMainMenuClip is called only when the found AudioSource holds a different clip,
            // so an already loaded menu clip is not requested again.
            if (audioSource.clip != gameManager.GetMainMenuClip())
            {
                gameManager.PlayMainMenuClip();
            }
        }
    }
    public void LoadManul()
    {
        if (!isSelect)
        {
            SceneManager.LoadScene("Manual Scene");
        }
    }
    public void LoadGameOver()
    {
        SceneManager.LoadScene("Game Over");
        gameManager.ClearEnemyObject();
        gameManager.SetKillCount(0);
        gameManager.SetExpKillCount(0);
        gameManager.SetLevel(0);
        gameManager.PlayGameOverClip();
    }
    public void LoadGame()
    {
        if (!isSelect)
        {
            // From the menu the start goes through the delayed coroutine; from any other scene,
            // such as Game Over, the game scene loads at once.
            if (SceneManager.GetActiveScene().name == "Main Menu")
            {
                StartCoroutine(LoadGameCoroutine());
            }
            else
            {
                LoadGameForGameOver();
            }
        }
    }

    public IEnumerator LoadGameCoroutine()
    {
        // The last picker slot becomes a random earlier one; integer Random.Range excludes its
        // upper bound, so with 4 images index 3 becomes 0, 1 or 2.
        if (GameManager.instance.selecteIndex == GameManager.instance.images.Length - 1)
        {
            GameManager.instance.selecteIndex = Random.Range(0, GameManager.instance.selecteIndex);
        }
        gameManager.PlayerSelectClip();
        // Set before the 1.5 s wait so picker keys and other loads are ignored while the select
        // clip plays.
        isSelect = true;
        yield return new WaitForSeconds(1.5f);
        SceneManager.LoadScene("Main Game Scene");
        gameManager.PlayGameClip();
        uiManager.ResetScore();
    }

    public void LoadGameForGameOver()
    {
        SceneManager.LoadScene("Main Game Scene");
        gameManager.PlayGameClip();
        uiManager.ResetScore();
    }

    public void RightSelecteButton()
    {
        if (!isSelect)
        {
            // The index wraps both ways: with 4 images, right from 3 gives 0, and left from 0
            // (below) gives 3.
            if (GameManager.instance.selecteIndex == GameManager.instance.images.Length - 1)
            {
                GameManager.instance.selecteIndex = 0;
                return;
            }
            GameManager.instance.selecteIndex++;
        }
    }

    public void LeftSelecteButton()
    {
        if (!isSelect)
        {
            if (GameManager.instance.selecteIndex == 0)
            {
                GameManager.instance.selecteIndex = GameManager.instance.images.Length - 1;
                return;
            }
            GameManager.instance.selecteIndex--;
        }
    }

    public void SelectItemButton(int value)
    {
        // temp[value] holds the upgrade code for the clicked button. Code 0 heals 30% of max
        // health, floored (max 100 heals 30). Code 1 cuts the fire delay by 10% of the base rate
        // and adds 10% of the base speed (0.2 → minus 0.02, 10 → plus 1). Code 2 spawns
        // skillPrefab on the player. Code 3 passes 20% of the selected character's damage to
        // SetDamageUp.
        StartCoroutine(ScaleDownCoroutine());
        Time.timeScale = 1f;
        if (GameManager.instance.temp[value] == 0)
        {
            health.Healing(Mathf.FloorToInt(health.GetMaxHealth()*0.3f));
        }
        else if (GameManager.instance.temp[value] == 1)
        {
            shooter.SetProjecttileFireRate(-(shooter.GetProjecttileFireRateTemp()*0.1f));
            shooter.SetProjectileSpeed(shooter.GetProjectileSpeedTemp() * 0.1f);
        }
        else if(GameManager.instance.temp[value] == 2)
        {
            Instantiate(skillPrefab,player.GetPlayerTransform().position,Quaternion.identity, player.GetPlayerTransform());
        }
        else if(GameManager.instance.temp[value] == 3)
        {
            shooter.SetDamageUp(Mathf.FloorToInt(GameManager.instance.damageDealer[GameManager.instance.selecteIndex].GetDamage() * 0.2f));
        }
    }

    private IEnumerator ScaleDownCoroutine()
    {
        float duration = 0.3f;
        float startTime = Time.time;
        Vector3 startScale = selectLevelUpEvent.transform.localScale;
        Vector3 targetScale = new Vector3(0,0,0); 
        // Lerp clamps its factor to 1, so after 0.3 s the scale lands exactly on zero and the loop
        // ends.
        while (selectLevelUpEvent.transform.localScale != targetScale)
        {
            Debug.Log("스케일 다운 while문");
            selectLevelUpEvent.transform.localScale = Vector3.Lerp(startScale, targetScale, (Time.time - startTime) / duration);
            yield return null;
        }
    }
    public void QuitGame()
    {
        Debug.Log("Quit");
        Application.Quit();
    }
}
