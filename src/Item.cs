/*
 * Drops pickups at set kill counts: item[0] when the kill count is exactly 2 and item[1] at
 * exactly 4. Each drop goes under ItemManager at a random drop point. itemIndex prevents a repeat
 * spawn on later frames with the same count. Every frame, the newest drop gets a velocity opposite
 * this object's up axis.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    [SerializeField] Transform[] itemDropPosition;
    [SerializeField] GameObject[] item;
    [SerializeField] int itemIndex;
    [SerializeField] float itemDropSpeed = 8f;
    GameObject instance;
    GameObject itemManager;
    GameManager gameManager;


    private void Awake()
    {
        itemManager= GameObject.Find("ItemManager");
        gameManager = FindObjectOfType<GameManager>();
    }

    void Update()
    {
        if (gameManager.GetKillCount() == 2 && itemIndex != 0)
        {
            itemIndex = 0;
            // Random.Range(0, 11) returns 0 to 10, so itemDropPosition needs at least 11 entries.
            instance =  Instantiate(item[itemIndex], itemDropPosition[Random.Range(0, 11)].position, Quaternion.identity, itemManager.transform);
        }
        else if (gameManager.GetKillCount() == 4 && itemIndex != 1)
        {
            itemIndex = 1;
            instance =  Instantiate(item[itemIndex], itemDropPosition[Random.Range(0, 11)].position, Quaternion.identity, itemManager.transform);
        }
        
        
        if (instance != null)
        {
            Rigidbody2D body = instance.GetComponent<Rigidbody2D>();
            if (body != null)
            {
                body.velocity = -(transform.up * itemDropSpeed);
            }
        }
    }
}
