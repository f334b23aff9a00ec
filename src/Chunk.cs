/*
 * Groups a grid of tile stacks with a new GameObject container.
 */
using UnityEngine;

[System.Serializable]
public class Chunk {
	public string name;
	public TileStack[,] tiles;
	public int index;
	public Vector2 position;
	
	public GameObject container;
	
	public Chunk() {
		this.container = new GameObject();
	}
}
