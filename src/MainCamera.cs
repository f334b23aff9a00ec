/*
 * After every Update in each frame, copies the player's x and y to the camera, one axis at a time.
 * An axis follows only while the player's coordinate lies strictly between 0 and mapWidth or
 * mapHeight; otherwise that axis stays put.
 */
using System;
using UnityEngine;

[Serializable]
public class MainCamera : MonoBehaviour
{
	public int mapHeight = 30;
	public int mapWidth = 30;
	public Transform player;
	public Camera cam;
	
	public void Start()
	{
	}
	
	public void LateUpdate()
	{
		float x = player.position.x;
		float y = player.position.y;
		float camX = x > 0 && x < mapWidth ? x : cam.transform.position.x;
		Vector3 tempPositionX = cam.transform.position;
		tempPositionX.x = camX;
		cam.transform.position = tempPositionX;
		float camY = y > 0 && y < mapHeight ? y : cam.transform.position.y;
		Vector3 tempPositionY = cam.transform.position;
		tempPositionY.y = camY;
		cam.transform.position = tempPositionY;
		Debug.Log(cam.transform.position);
	}
}
