/*
 * Turns kills into ultimate stacks and fires the ultimate. Each time GameManager's kill count
 * reaches 5, it is reset to 0 and one stack is added. With 3 or more stacks, R shows the ultimate
 * object 8 units above the player, parented to it. About 4 seconds later it is hidden and the
 * stacks reset to 0. Enemy projectiles touching this object are deactivated.
 */
using UnityEngine;

public class Ultimate : MonoBehaviour
{
    [SerializeField] private int UltimateDamage = 100;
    [SerializeField] private GameObject ultimatePrefab;
    private GameObject player;
    private GameObject ultimateObj;
    private GameManager gameManager;
    float timer;
    public int ultiStack;
    int killCount;
    bool ultimateOn;

    private void Awake()
    {
        player = GameObject.Find("Player");
        gameManager = FindObjectOfType<GameManager>();
    }
    // Update is called once per frame
    void Update()
    {
        UltimateOn();
        UltimateTime();
        UltimateStacking();
    }

    void UltimateStacking()
    {
        // Writes the local count back if GameManager's is lower, so the shared count does not drop
        // below the last value read here.
        if(killCount > gameManager.GetKillCount())
        {
            gameManager.SetKillCount(killCount);
        }
        killCount = gameManager.GetKillCount();
        if (killCount >= 5 && killCount !=0)
        {           
            killCount = 0;
            gameManager.SetKillCount(0);
            ultiStack++;
        }
    }

    void UltimateOn()
    {
        if (ultiStack >= 3 && (Input.GetKeyDown(KeyCode.R))&&!ultimateOn) {
            Vector3 ultimateSpawn = player.transform.position + new Vector3(0,8,0);
            if (ultimateObj == null)
            {
                // Made once, then reused by reactivating it.
                ultimateObj = Instantiate(ultimatePrefab, ultimateSpawn, Quaternion.identity,player.transform);
            }
            else ultimateObj.SetActive(true);
            ultimateOn= true;
        }
    }

    void UltimateTime()
    {
        if (ultimateOn)
        {
            timer += Time.deltaTime;
            // Flooring with > 3 ends the ultimate once timer reaches 4.0 s.
            if (Mathf.FloorToInt(timer) > 3)
            {
                timer = 0;
                ultiStack = 0;
                ultimateObj.SetActive(false);
                ultimateOn = false;
            }
        }
    }
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy_Projectile"))
        {
            collision.gameObject.SetActive(false);
        }
        
        
    }
    public int GetUltimateDamage() { return UltimateDamage; }
    public int GetUlitmateStack() {  return ultiStack; }

}
