using UnityEngine;

/// <summary>
/// Holds tile prefabs to be filled in through the inspector.
/// </summary>
[System.Serializable]
public class TilePalette : MonoBehaviour {

	// Exterior Tiles
	public GameObject[] exteriorTiles;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
}
