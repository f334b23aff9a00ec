/*
 * Makes an overlay more opaque as the player loses health, setting alpha to 1 minus the current
 * New_Controller health divided by the health read at Start. For example, 100 at start and 25 now
 * gives alpha 0.75.
 */
using System;
using UnityEngine;

[Serializable]
public class HealthIndicator : MonoBehaviour
{
	public GameObject player;
	public New_Controller playerController;
	public float playerHealth;
	public float playerMaxHealth;
	public Material rootMaterial;
	
	public void Start()
	{
		player = GameObject.Find("Player");
		playerController = (New_Controller) player.GetComponent(typeof(New_Controller));
		playerHealth = playerController.health;
		playerMaxHealth = playerHealth;
		rootMaterial = renderer.material;
	}
	
	public void Update()
	{
		playerHealth = playerController.health;
		float health = playerHealth / playerMaxHealth;
		float healthInverted = 1 - health;
		Color tempColor = rootMaterial.color;
		tempColor.a = healthInverted;
		rootMaterial.color = tempColor;
	}
}
