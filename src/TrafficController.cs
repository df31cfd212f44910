/*
 * Spawns a random car prefab at a random spawn point, parented under this object, each time a
 * randomly drawn delay between minTime and maxTime runs out.
 */
using UnityEngine;

public class TrafficController : MonoBehaviour
{
	public float minTime;
	public float maxTime;

	public GameObject[] cars;
	private float _nextSpawnTime;
	public Transform[] spawnPoints;

	void Start ()
	{
		SetNextSpawnTime ();
	}

	void Update ()
	{
		if (Time.time >= _nextSpawnTime) {
			SpawnCar ();
			SetNextSpawnTime ();
		}
	}

	void SpawnCar ()
	{
		// The integer overload of Random.Range excludes its upper bound, so every drawn index is
		// valid; an empty array would throw here.
		GameObject carType = cars [Random.Range (0, cars.Length)];
		Transform spawnPoint = spawnPoints [Random.Range (0, spawnPoints.Length)];
		var car = Instantiate (carType, spawnPoint.position, spawnPoint.rotation);
		car.transform.SetParent (transform);
	}

	void SetNextSpawnTime ()
	{
		_nextSpawnTime = Time.time + Random.Range (minTime, maxTime);
	}
}
