using UnityEngine;
using System.Collections;

[System.Serializable]
public class SpawnEnemies : MonoBehaviour {

	public GameObject[] spawnPoints;
	
	public GameObject enemyPrefab;
	
	// Use this for initialization
	void Start() {
		this.spawnPoints = GameObject.FindGameObjectsWithTag("Spawn");
		StartCoroutine(DoSpawn());
	}
	
	/*
	 * Spawn Code
	 */
	public IEnumerator DoSpawn () {
		while(true){
			//shortelt, gather a reference to a spawn point
			var spawnCount = spawnPoints.Length;
			// With an integer range the upper bound is excluded, so every index is valid; no spawn
			// points makes indexing throw.
			var rnd = UnityEngine.Random.Range(0, spawnCount);
			var rndSpawnPoint = spawnPoints[rnd];
			//now create a clone of the Enemy
			Instantiate(enemyPrefab, rndSpawnPoint.transform.position, Quaternion.identity);
			
			//wait between half a second and 2 seconds
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2));
		}
	}
}
