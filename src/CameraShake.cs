/*
 * Shakes this object, usually a camera, by jittering its position around the point captured in
 * Start, and Play starts one coroutine per call. After the base shake it checks the first Health
 * found in the scene. If that Health is dead, the shake continues, and the position is put back
 * when the coroutine ends.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    [SerializeField] private float shakeDuration = 1f;
    [SerializeField] private float shakeMagnitude = 0.5f;

    private Vector3 initialPosition;
    private Health health;






    private void Awake()
    {
        health = FindObjectOfType<Health>();
    }

    private void Start()
    {
        initialPosition = transform.position;
    }

    public void Play()
    {
        StartCoroutine(Shake());
    }

    private IEnumerator Shake()
    {
        float elapsedTime = 0f;
        // elapsedTime carries over from the first loop. With shakeDuration 1, the death shake
        // therefore adds about 1 more second, for 2 seconds in total.
        float dieShakeDuration = 2f;

        while (elapsedTime < shakeDuration)
        {
            transform.position = initialPosition + (Vector3)Random.insideUnitCircle * shakeMagnitude;
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
            
        }
        if (!health.IsAlive())
        {
            while (elapsedTime < dieShakeDuration)
            {
                transform.position = initialPosition + (Vector3)Random.insideUnitCircle * shakeMagnitude;
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
        
        transform.position = initialPosition;
    }
}
