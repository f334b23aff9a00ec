/*
 * Runs a breakable box: each collision with a Bullet-tagged object costs one health, plays the hit
 * sound and flashes the material red, which Update fades back toward white. At zero health it
 * spawns 90 randomly rotated, randomly pushed explosion bits and destroys itself.
 */
using System;
using UnityEngine;

[Serializable]
public class EvilBox : MonoBehaviour
{
	public int health = 10;
	public GameObject rootMaterialObj;
	public GameObject explosionBit;
	private AudioSource hitSound;
	private Material rootMaterial;
	
	public void Start()
	{
		rootMaterial = rootMaterialObj.renderer.material;
		hitSound = (AudioSource) gameObject.GetComponent(typeof(AudioSource));
	}
	
	public void Update()
	{
		rootMaterial.color = Color.Lerp(rootMaterial.color, Color.white, Time.deltaTime * 2);
	}
	
	public void OnCollisionEnter(Collision collision)
	{
		switch (collision.gameObject.tag)
		{
		case "Bullet":
			health--;
			hitSound.Play();
			rootMaterial.color = Color.red;
			
			// With the default health of 10, the tenth hit triggers this.
			if (health == 0)
			{
				for (int i = 0; i < 90; i++)
				{
					GameObject bit = (GameObject) UnityEngine.Object.Instantiate(explosionBit, transform.position, UnityEngine.Random.rotation);
					bit.rigidbody.AddRelativeForce(bit.transform.forward * UnityEngine.Random.Range(4f, 80f));
				}
				UnityEngine.Object.Destroy(gameObject);
			}
			break;
		}
	}
}
