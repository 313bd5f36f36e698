/*
 * Moves an enemy along the waypoints of the wave that was current when it started, at that wave's
 * speed, and deactivates it after the last waypoint. The wave is read once in Start, which runs
 * after the spawner has set the current wave and activated this enemy.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pathfinder : MonoBehaviour
{
    EnemySpawner enemySpawner;
    WaveConfigSO waveConfig;
    List<Transform> waypoints;
    int waypointIndex = 0;
    private void Awake()
    {
        enemySpawner = FindObjectOfType<EnemySpawner>();
    }

    void Start()
    {
        waveConfig = enemySpawner.GetCurrentWave();
        waypoints = waveConfig.GetWaypoints();
        transform.position = waypoints[waypointIndex].position;
    }

    void Update()
    {
        FollowPath();
    }

    void FollowPath()
    {
        if (waypointIndex < waypoints.Count)
        {
            Vector3 targetPosition = waypoints[waypointIndex].position;
            float delta = waveConfig.GetEnemyMoveSpeed() * Time.deltaTime;
            transform.position = Vector2.MoveTowards(transform.position, targetPosition, delta);
            // MoveTowards lands exactly on the target once it is within one step, so this exact
            // equality check does succeed.
            if (transform.position == targetPosition)
            {
                waypointIndex++;
            }
        }
            
            
        else
        {
            gameObject.SetActive(false);   
        }
    }
}
