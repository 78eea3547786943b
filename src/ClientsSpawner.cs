/*
 * Spawns customers from a prefab at a spawn point, one every _spawnDelay seconds and at most one
 * per client slot in the map; Spawn restarts the count for a new round.
 */
using System.Collections;
using UnityEngine;

public class ClientsSpawner : MonoBehaviour
{
    [SerializeField] private CinemaMap _map;
    [SerializeField] private Customer _prefab;
    [SerializeField] private Transform _spawnPoint;
    [SerializeField] private float _spawnDelay;
    private float _timeToSpawn;
    private int count = 0;
    private int _spawned; // names each customer, round after round

    private void Awake()
    {
        if(_map.ClientSlots.Count == 0)
            this.enabled = false;
    }

    private void Update()
    {
        _timeToSpawn -= Time.deltaTime;

        // The timer starts at zero, so the first customer appears on the first frame.
        if(_timeToSpawn <= 0) {
            // With 3 slots, three customers spawn; later ticks only raise count until Spawn resets
            // it.
            if (count < _map.ClientSlots.Count)
                StartCoroutine(HumanSpawning());

            _timeToSpawn = _spawnDelay;

            count++;
        }
    }

    public void Spawn()
    {
        count = 0;
    }

    private IEnumerator HumanSpawning()
    {
        var client = Instantiate(_prefab, _spawnPoint.transform.position, _spawnPoint.transform.rotation);
        client.name = _prefab.name + _spawned++;
        client.GetComponentInChildren<OrdersController>().SetData(client, _map);
        yield return null;
    }
}
