/*
 * Spawns copies of spawnObject at this transform after random delays between minTime and maxTime.
 */
using UnityEngine;

public class RandomTimeSpawner : MonoBehaviour {

	public GameObject spawnObject;
	
	public float maxTime;
	public float minTime;
	
	private float time;
	private float spawnTime;
	
	
	
	void Start () {
		SetRandomTime ();
		// Starting at minTime shortens the first wait; for example, a spawnTime of 3 with minTime
		// 2 spawns after 1 second.
		time = minTime;
		
	}
	
	void FixedUpdate () {
		time += Time.deltaTime;
		
		if (time >= spawnTime) {
			SpawnObject ();
			SetRandomTime ();
		}
	}
	
	void SpawnObject () {
		time = 0;
		Instantiate (spawnObject, transform.position, transform.rotation);
	}
	
	void SetRandomTime () {
		spawnTime = Random.Range (minTime, maxTime);
	}
}
