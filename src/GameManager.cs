/*
 * Persistent singleton that holds the player-select data, the level-up flow and the game's audio.
 * Each frame, Update rebuilds the list of EnemySpawner children, looks up the item sound source
 * and the level-up panel by name, triggers a level-up once enough kills are counted, and refreshes
 * the player-select display. A level-up raises the kill threshold, shortens enemy fire gaps, fills
 * the panel with three distinct upgrade choices and scales the panel in. It then sets
 * Time.timeScale to 0, which pauses scaled time until timeScale is changed again. Health reads the
 * kill counters and the selected character's template Health through instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameManager : MonoBehaviour
{
    [Header("Shooting")]
    [SerializeField] AudioClip shootingClip;
    [SerializeField, Range(0, 1)] float shootingVolume = 0.5f;

    [Header("Player Hit by Enemy")]
    [SerializeField] AudioClip playerHitClip;
    [SerializeField, Range(0, 1)] float playerHitVolume = 0.5f;
    [Header("Enemy Hit by Player")]
    [SerializeField] AudioClip enemyHitClip;
    [SerializeField, Range(0,1)] float enemyHitClipVolume = 0.5f;
    
    [Header("Main Menu BGM")]
    [SerializeField] AudioClip mainMenuClip;
    
    [Header("Game BGM")]
    [SerializeField] AudioClip gameClip;
    float gameVolume = 0.2f;
    
    [Header("Game Over BGM")]
    [SerializeField] AudioClip gameOverClip;
    float gameOverVolume = 0.4f;
    
    [Header("Select Clip")]
    [SerializeField] AudioClip selectClip;
    float selectClipVolume = 0.4f;
    
    [Header("LevelUp Clip")] 
    [SerializeField] AudioClip levelUpClip;
    /// <summary>
    /// PlayOneShot treats this value as a volume scale, so 1.2 plays the level-up clip above its
    /// source level.
    /// </summary>
    float levelUpClipVolume = 1.2f;

    AudioSource audioSource;
    AudioSource itemAudioSource;
    GameObject objectItemAudioSource;

    [Header("Select Player")]
    public Player player;
    public Sprite[] images;
    [SerializeField] Image selectImage;
    public GameObject selectParent;
    public int selecteIndex = 0;
    public TextMeshProUGUI playerInfoText;

    [Header("Player Setting")]
    public GameObject[] projectilePrefab;
    public DamageDealer[] damageDealer;
    public Health[] health;
    public Sprite[] powerUpSprite;
    public int level;
    public int expKillCount;
    public float expRequire = 20;
    public int maxLevel = 5;
    public bool isFindLevelUpEvent;
    List<GameObject> enemyObjects = new List<GameObject>();

    int randomIndex;
    /// <summary>
    /// Holds the three upgrade indices chosen by PopUpSelectItem. Its length sets how many choices
    /// are drawn, and it cannot exceed the four upgrades, or the distinct-pick loop never finishes.
    /// </summary>
    public int[] temp = new int[3];
    [SerializeField] Sprite[] selectlevelUpEventImage;
    [SerializeField] Image[] selectLevelUpEventItem;
    public GameObject selectLevelUpEvent;
    public TextMeshProUGUI[] playerLevelUpEventInfo;
    public bool ischangeImage;
    int childCount;
    




    public int killCount;


    public static GameManager instance;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        ManageSingleton();
    }

    void ManageSingleton()
    {
        // A second copy, such as one in a scene loaded later, is deactivated and destroyed, so the
        // first instance and its references stay in use.
        if (instance != null)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }

        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

    }

    private void Update()
    {
        FindEnemyObject();
        FindObjectItemAudioSource();
        FindSelectLevelUpEvent();

        // A level-up still runs when level equals maxLevel, so level can end one above maxLevel.
        if (expKillCount >= expRequire && level <= maxLevel)
        {
            LevelUp();
        }




        PlayerInfo();
    }

    public void FindEnemyObject()
    {
        // The enemy list is rebuilt from scratch every frame from EnemySpawner's children,
        // including the inactive pooled ones. childCount is kept here for PlusEnemyAttckRate.
        if (SceneManager.GetActiveScene().name == "Main Game Scene")
        {
             enemyObjects.Clear();
             childCount = GameObject.Find("EnemySpawner").transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                enemyObjects.Add(GameObject.Find("EnemySpawner").transform.GetChild(i).gameObject);
            }
        }
    }

    public void ClearEnemyObject()
    {
        if (SceneManager.GetActiveScene().name == "Game Over")
        {
            enemyObjects.Clear();
        }
    }

    public void PlusEnemyAttckRate()
    {
        // Runs over every spawner child, active or not, so pooled enemies get the shorter fire gap
        // before they are spawned. Each call lowers each enemy's upper bound by 0.5.
        for (int i = 0; i < childCount; i++)
        {
            enemyObjects[i].GetComponent<EnemyAttack>().SetFiringRateEnd(0.5f);
        }
    }

    public void FindSelectLevelUpEvent()
    {
        // Unity objects compare equal to null once they are destroyed, so the panel is found again
        // after the scene reloads.
        if (SceneManager.GetActiveScene().name == "Main Game Scene" && selectLevelUpEvent == null)
        {
            selectLevelUpEvent = GameObject.Find("BackGroundPanel");
            if (selectLevelUpEvent != null)
            {
                selectLevelUpEventItem =
                    selectLevelUpEvent.GetComponentsInChildren<Image>();
            }
        }
    }


    public void LevelUp()
    {
        
            expKillCount = 0;
            // The threshold grows by half and is floored: 20 becomes 30, then 45, then 67.5, which
            // floors to 67.
            expRequire *= 1.5f;
            expRequire = Mathf.FloorToInt(expRequire);
            level++;
            PlusEnemyAttckRate();
            PopUpSelectItem();
        



    }
    void PopUpSelectItem()
    {
        for (int i = 0; i < temp.Length; i++)
        {
            temp[i] = -1;
        }

        for (int i = 0; i < temp.Length; i++)
        {
            // Integer Random.Range excludes the upper bound, so picks run from 0 to 3. The while
            // loop redraws until the index is not already in temp, which is why temp is reset to
            // -1 first.
            randomIndex = Random.Range(0, 4);
            while (Array.IndexOf(temp, randomIndex) != -1)
            {
                randomIndex = Random.Range(0, 4);

            }
            temp[i] = randomIndex;
        }

        for (int i = 0; i < temp.Length; i++)
        {
            // The first two Images found under the panel are skipped, and slots 2, 3 and 4 take
            // the chosen upgrade sprites. The panel therefore needs at least five Image components
            // in that order.
            selectLevelUpEventItem[i + 2].sprite = selectlevelUpEventImage[temp[i]];
            
            
        }
        PlayerLevelUpEventInfo();
        StartCoroutine(ScaleUpCoroutine());
    }

    public void PlayerLevelUpEventInfo()
    {
        // Text i receives the description of upgrade temp[i], and the four cases use the same
        // indices 0 to 3 as the sprites.
        playerLevelUpEventInfo = selectLevelUpEvent.GetComponentsInChildren<TextMeshProUGUI>();
        
       for (int i = 0; i < temp.Length; i++)
       {
           switch (temp[i])
           {
               case 0:
                   playerLevelUpEventInfo[i].text = "최대체력에 비례해 현재체력 30% 회복";
                   break;

               case 1:
                   playerLevelUpEventInfo[i].text = "투사체 발사속도 10% 증가";
                   break;

               case 2:
                   playerLevelUpEventInfo[i].text = "쉴드 생성 (1회 방어)";
                   break;

               case 3:
                   playerLevelUpEventInfo[i].text = "투사체 공격력 20% 증가";
                   break;
           }
           
       }
    }

    IEnumerator ScaleUpCoroutine()
    {
        float duration = 0.2f;
        float timer = 0f;
        Vector3 targetScale = new Vector3(1f, 1f, 1f);
        PlayLevelUpClip();
        // Vector3.Lerp clamps t to 1, so once timer reaches 0.2 s the scale equals the target
        // exactly and the loop exits. At 60 fps this takes about 12 frames.
        while (selectLevelUpEvent.transform.localScale != targetScale)
        {
            timer += Time.deltaTime;

            selectLevelUpEvent.transform.localScale = Vector3.Lerp(Vector3.zero, targetScale, timer / duration);

            yield return null;
        }
        yield return new WaitForSeconds(0.01f);
        // The pause comes only after the panel is fully shown, because the scale-up relies on
        // Time.deltaTime, which is 0 while timeScale is 0.
        Time.timeScale = 0;



    }

    

    public int GetKillCount()
    {
        return killCount;
    }

    public void SetKillCount(int killCount)
    {
        this.killCount = killCount;
    }

    public int GetExpKillCount()
    {
        return expKillCount;
    }

    public void SetExpKillCount(int value)
    {
        this.expKillCount = value;
    }

    public void SetLevel(int value)
    {
        level = value;
    }

    public Sprite GetSelectedImage(int selecteIndex)
    {
        // Sets the shown sprite as a side effect and returns it.
        return selectImage.sprite = images[selecteIndex];
    }

    public void PlayerInfo()
    {
        // Each missing UI reference is looked up on its own frame, and the method then returns.
        // The text is filled only from the frame after both references are found, and nothing else
        // runs while no "Select Player" object exists.
        if (selectImage == null)
        {
            selectParent = GameObject.Find("Select Player");
            if (selectParent != null)
            {
                selectImage = selectParent.GetComponentInChildren<Image>();

            }

            return;
        }

        if (playerInfoText == null)
        {
            selectParent = GameObject.Find("Select Player");
            if (selectParent != null)
            {
                playerInfoText = selectParent.GetComponentInChildren<TextMeshProUGUI>(); 
            }
            
            return;
        }
        
        
        
        GetSelectedImage(selecteIndex);

        // The last image slot stands for a hidden pick. Its stats read "???", and its sprite is
        // redrawn every frame from one of the other images.
        if (selecteIndex == instance.images.Length -1)
        {
            playerInfoText.text = $"HP : ???\nDamage : ???";
        }

        else
        {
            // health and damageDealer are indexed with the same selecteIndex as images, so all
            // three arrays must follow the same order.
            playerInfoText.text = $"HP : {health[selecteIndex].GetHealth()}\nDamage : {damageDealer[selecteIndex].GetDamage()}";
        }
        
        if (selecteIndex == instance.images.Length-1)
        {
            int randomIndex = UnityEngine.Random.Range(0, instance.images.Length - 1);
            selectImage.sprite = images[randomIndex];
        }
        

        
        
        
    }

    public void FindObjectItemAudioSource()
    {
        // The lookup is repeated by name until the object exists, and its AudioSource is then
        // taken once.
        if (objectItemAudioSource == null)
        {
            objectItemAudioSource = GameObject.Find("ItemSoundManager");
            if (objectItemAudioSource != null)
            {
                itemAudioSource = objectItemAudioSource.GetComponent<AudioSource>();
            }
        }
    }

    public void PlayShootingClip()
    {
        if (shootingClip != null)
        {
            audioSource.PlayOneShot(shootingClip, shootingVolume);
        }
    }

    public void PlayerHitClip()
    {
        if (playerHitClip != null)
        {
            audioSource.PlayOneShot(playerHitClip, playerHitVolume);
        }
    }

    public void EnemyHitClip()
    {
        if (enemyHitClip != null)
        {
            audioSource.PlayOneShot(enemyHitClip, enemyHitClipVolume);
        }
    }

    public void PlayMainMenuClip()
    {
        // Unlike the other music methods, this one keeps the current volume, so the menu music
        // plays at whatever level the last call left.
        audioSource.clip = mainMenuClip;
        audioSource.Play();
    }

    public void PlayGameClip()
    {
        audioSource.clip = gameClip;
        audioSource.volume = gameVolume;
        audioSource.Play();
    }

    public void PlayGameOverClip()
    {
        audioSource.clip = gameOverClip;
        audioSource.volume = gameOverVolume;
        audioSource.Play();
    }

    public AudioClip GetMainMenuClip()
    {
        return mainMenuClip;
    }

    public void PlayerSelectClip()
    {
        if (selectClip != null)
        {
            audioSource.PlayOneShot(selectClip, selectClipVolume);
        }
    }

    public void PlayLevelUpClip()
    {
        if (levelUpClip != null)
        {
            audioSource.PlayOneShot(levelUpClip, levelUpClipVolume);
        }
    }

    public void PlayerPowerUpClip()
    {
        // This mutes the music while the item sound plays, and AudioBackToDefault restores it to
        // gameVolume. ItemSoundManager must already have been found.
        audioSource.volume = 0;
        itemAudioSource.volume = 0.2f;
        // The volume changes above apply even when the sound is already playing, and only the
        // restart is skipped.
        if (itemAudioSource.isPlaying)
        {
            return;
        }
        
       

       
        itemAudioSource.Play();
        
        
    }

    public void AudioBackToDefault()
    {
        audioSource.volume = gameVolume;
        itemAudioSource.volume = 0;
    }

    


}
