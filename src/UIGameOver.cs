using TMPro;
using UnityEngine;

public class UIGameOver : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI scoreText;
    UIManager uiManager;

    private void Awake()
    {
        uiManager = FindObjectOfType<UIManager>();
    }
    // Start is called before the first frame update
    void Start()
    {
        // The score lives on the persistent UIManager, so it is still available in the Game Over
        // scene.
        scoreText.text = "Scored :\n" + uiManager.GetScore().ToString();
    }
}
