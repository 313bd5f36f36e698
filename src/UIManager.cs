/*
 * Keeps the score in one instance that survives scene loads; any later copy is deactivated and
 * destroyed in Awake, leaving the first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    [Header("UI for Score")]
    int score;
    static UIManager instance;
    private void Awake()
    {
        ManageSingleton();
    }

    public void ManageSingleton()     //같은 UI가 존재하면 Destroy
    {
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

    public void ModifyScore(int value)
    {
        score += value;
        // Negative changes stop at 0, e.g. 10 plus −30 gives 0.
        score = Mathf.Clamp(score, 0, int.MaxValue);
    }

    public void ResetScore()
    {
        score = 0;
    }

    public int GetScore()
    {
        return score;
    }
}
