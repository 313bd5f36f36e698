/*
 * Runs enemy waves from a list of wave assets and places each enemy at the wave's first waypoint.
 * It waits the wave's random gap between spawns and timeBetweenWaves after each wave, and
 * isLooping repeats the whole list. Enemies come from per-prefab queues of inactive instances
 * built in Start, keyed by prefab name. When the matching queue is missing or empty, a fresh
 * instance is made under this spawner instead. currentWave is exposed so that newly activated
 * enemies can read their path.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    
    [SerializeField] int poolSize;
    [SerializeField] GameObject[] enemyPrefabs;
    [SerializeField] List<WaveConfigSO> waveConfigs;
    [SerializeField] float timeBetweenWaves;

    WaveConfigSO currentWave;
    
    Dictionary<string, Queue<GameObject>> objectPools = new Dictionary<string, Queue<GameObject>>();
    
    [SerializeField] bool isLooping;



    void Start()
    {

        // The pools are filled before the spawn coroutine starts, so the first spawn already finds
        // them. They use the Inspector's poolSize, because poolSize is reassigned only afterwards.
        InitializeObjectPools();
        StartCoroutine(SpawnEnemyWaves());
        poolSize = enemyPrefabs.Count();

    }

    public WaveConfigSO GetCurrentWave()
    {
        return currentWave;
    }
    
    void InitializeObjectPools()
    {
        foreach(GameObject obj in enemyPrefabs)
        {
            Queue<GameObject> queue = new Queue<GameObject>();
            for(int i = 0; i < poolSize; i++)
            {
                GameObject instance = Instantiate(obj, transform.position, Quaternion.identity, transform);
                instance.name = "Enemy";
                instance.SetActive(false);
                queue.Enqueue(instance);
            }

            // Dictionary.Add throws on a repeated key, so two prefabs with the same name cannot
            // both be pooled.
            objectPools.Add(obj.name, queue);
        }
    }
    
    public IEnumerator SpawnEnemyWaves()
    {
        do
        {
            foreach (WaveConfigSO wave in waveConfigs)
            {
                currentWave = wave;
                for (int i = 0; i < currentWave.GetEnemyCount(); i++)
                {
                    // 객체 풀에서 오브젝트 가져오기
                    Queue<GameObject> queue = null;
                    if (objectPools.TryGetValue(currentWave.GetEnemyPrefab().name, out queue) && queue.Count > 0)
                    {
                        GameObject enemy = queue.Dequeue();
                        enemy.transform.position = currentWave.GetStartingWaypoint().position;
                        enemy.SetActive(true);
                    }

                    else
                    {
                        Instantiate(currentWave.GetEnemyPrefab(),
                            currentWave.GetStartingWaypoint().position,
                            Quaternion.identity,
                            transform);
                    }

                    yield return new WaitForSeconds(currentWave.GetRandomSpawnTime());
                }

                yield return new WaitForSeconds(timeBetweenWaves);
            }
        } while (isLooping);
    }


}
