/*
 * Spawns one ground prefab per integer cell of a levelWidth by levelHeight grid in the XY plane at
 * z 0, once at start.
 */
using System;
using UnityEngine;

[Serializable]
public class Build_Level : MonoBehaviour
{
	public int levelWidth;
	public int levelHeight;
	public GameObject ground;
	
	public void Start()
	{
		for (int x = 0; x < levelWidth; x++)
		{
			for (int y = 0; y < levelHeight; y++)
			{
				UnityEngine.Object.Instantiate(ground, new Vector3(x, y, 0), Quaternion.identity);
			}
		}
	}
	
	public void Update()
	{
	}
}
