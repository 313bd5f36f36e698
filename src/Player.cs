/*
 * Moves the player sprite inside the camera view from Input System messages, passes the fire
 * button state to Shooter, and handles pickups. A PowerUp pickup switches every pooled projectile
 * to the selected character's power-up sprite at double scale. Update reverts it through
 * Shooter.SetDefault five seconds later.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Player : MonoBehaviour
{
    Vector2 rawInput;
    Sprite powerUpAttack;
    Vector2 minBounds;
    Vector2 maxBounds;
    GameManager gameManager;
    SpriteRenderer spriteRenderer;
    Shooter shooter;
    Health health;
    Vector3 powerUpScale = new Vector3(2,2,2);
    float timer;
    bool isPowerUp; 
    [SerializeField] float moveSpeed = 5f;
    [SerializeField] float paddingLeft = 0.5f, paddingRight = 0.5f;
    [SerializeField] float paddingTop = 5f, paddingBottom = 2f;

    private void Awake()
    {
        // The power-up sprite here, and the ship sprite set in Start, both come from the character
        // index chosen in the menu.
        powerUpAttack = GameManager.instance.powerUpSprite[GameManager.instance.selecteIndex];
        spriteRenderer = GetComponent<SpriteRenderer>();
        shooter = GetComponent<Shooter>();
        health = FindObjectOfType<Health>();
        gameManager = FindObjectOfType<GameManager>();
    }
    void Start()
    {
        InitBounds();
        spriteRenderer.sprite = GameManager.instance.images[GameManager.instance.selecteIndex];
    }

    void InitBounds()
    {
        Camera mainCamera = Camera.main;
        minBounds = mainCamera.ViewportToWorldPoint(new Vector2(0,0));
        // Bounds are taken once in Start, so later camera movement does not change them.
        maxBounds = mainCamera.ViewportToWorldPoint(new Vector2(1,1));
    }

    // Update is called once per frame
    void Update()
    {
        Move();
        PowerUpStopForTimer();
    }

    private void PowerUpStopForTimer()
    {
        if(isPowerUp)
        {
            timer += Time.deltaTime;
            // Flooring means the power-up ends once timer reaches 5.0 s; another PowerUp pickup
            // resets timer to 0 and so extends it.
            if(Mathf.FloorToInt(timer) >= 5)
            {
                timer = 0;
                isPowerUp = false;
                shooter.SetDefault();
                gameManager.AudioBackToDefault();
            }
        }
    }

    void Move()
    {
        if (!health.IsAlive()) { return; }
        Vector2 delta = rawInput * moveSpeed * Time.deltaTime;
        Vector2 newPos;
        // Example: a view spanning x −3..3 and y −5..5 with the default paddings clamps x to
        // −2.5..2.5 and y to −3..0. newPos is a Vector2, so z becomes 0.
        newPos.x = Mathf.Clamp(transform.position.x + delta.x, minBounds.x + paddingLeft, maxBounds.x - paddingRight);
        newPos.y = Mathf.Clamp(transform.position.y + delta.y, minBounds.y + paddingBottom, maxBounds.y - paddingTop);
        transform.position = newPos;
    }

    /// <summary>
    /// PlayerInput messages for the Move and Fire actions arrive here; the last vector is kept and
    /// applied every frame.
    /// </summary>
    void OnMove(InputValue value)
    {
        rawInput = value.Get<Vector2>();
    }

    void OnFire(InputValue value)
    {
        if (shooter != null)
        {
            shooter.isFiring = value.isPressed;
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("HealthUp"))
        {
            health.Healing(30);
            Destroy(collision.gameObject);
        }
        if (collision.CompareTag("PowerUp"))
        {
            shooter.SetPowerup(powerUpAttack, powerUpScale);
            gameManager.PlayerPowerUpClip();
            Destroy(collision.gameObject);
            timer = 0;
            isPowerUp = true;
        }
    }

    public Sprite GetPowerUpImage()
    {
        return powerUpAttack;
    }
    public Transform GetPlayerTransform()
    {
        return gameObject.transform;
    }

    public float GetTimer() { return timer; }
}
