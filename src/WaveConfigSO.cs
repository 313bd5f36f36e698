using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One enemy wave: which enemy prefab it sends and how many, the path that the enemies follow, their
/// speed and the delay between two spawns.
/// </summary>
[CreateAssetMenu(fileName = "New Wave Config", menuName = "Wave Config")]
public class WaveConfigSO : ScriptableObject
{
    [SerializeField] GameObject enemyPrefab;
    [SerializeField] int enemyCount = 5;
    [SerializeField] Transform pathPrefab;
    [SerializeField] float moveSpeed = 5f;
    [SerializeField] float timeBetweenEnemySpawns = 1f;
    [SerializeField] float spawnTimeVariance = 0f;
    [SerializeField] float minimumSpawnTime = 0.2f;

    public int GetEnemyCount()
    {
        return enemyCount;
    }

    public GameObject GetEnemyPrefab()
    {
        return enemyPrefab;
    }

    public Transform GetStartingWaypoint()
    {
        return pathPrefab.GetChild(0);
    }

    /// <summary>
    /// The path's children, in hierarchy order, are the waypoints.
    /// </summary>
    public List<Transform> GetWaypoints()
    {
        List<Transform> waypoints = new List<Transform>();
        for (int i = 0; i < pathPrefab.childCount; i++)
        {
            waypoints.Add(pathPrefab.GetChild(i));
        }
        return waypoints;
    }

    public float GetEnemyMoveSpeed()
    {
        return moveSpeed;
    }

    public float GetRandomSpawnTime()
    {
        // Drawn around the set time, and never below the minimum.
        float spawnTime = Random.Range(timeBetweenEnemySpawns - spawnTimeVariance, timeBetweenEnemySpawns + spawnTimeVariance);
        return Mathf.Clamp(spawnTime, minimumSpawnTime, float.MaxValue);
    }
}
