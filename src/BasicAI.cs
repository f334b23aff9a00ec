/*
 * Drives an enemy that, each physics step, chases the object named "Player" across the XZ plane,
 * turns its reticle toward it and fires bullet prefabs while close enough. The allowFire flag
 * gates firing: the Fire coroutine clears it and restores it after the fire-rate delay. Each
 * Bullet-tagged collision costs one health and flashes the body black, which Update fades back to
 * white. At zero health the enemy bursts into 90 physics bits and is destroyed.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class BasicAI : MonoBehaviour
{
	public float playerForce;
	public Transform reticle;
	public float jumpForce = 300;
	public Transform muzzle;
	public GameObject bullet;
	public float weaponSpread = 0.01f;
	/// <summary>
	/// Fire clears this during its wait, so FixedUpdate starts a new shot only once per fire-rate
	/// interval.
	/// </summary>
	private bool allowFire = true;
	private Vector3 lastPosition;
	private AudioSource gunSound;
	public float baseFireRate = 0.09f;
	private float x;
	private float y;
	private bool doFire;
	private GameObject player;
	public GameObject rootMaterialObj;
	private Material rootMaterial;
	public GameObject explosionBit;
	public int health = 200;
	
	public void Start()
	{
		player = GameObject.Find("Player");
		gunSound = (AudioSource) gameObject.GetComponent(typeof(AudioSource));
		// Reading renderer.material gives this object its own material instance, so hit flashes
		// recolor only this enemy.
		rootMaterial = rootMaterialObj.renderer.material;
	}
	
	public void MovePlayer(bool isPlayerAiming)
	{
		float force = playerForce;
		if (isPlayerAiming)
		{
			force = playerForce * 0.5f;
		}
		rigidbody.AddForce(x * force * Time.deltaTime, 0, y * force * Time.deltaTime, ForceMode.Impulse);
		if (rigidbody.velocity.magnitude > 3.5f)
		{
			rigidbody.velocity = Vector3.ClampMagnitude(rigidbody.velocity, 3.5f);
		}
	}
	
	[Boo.Lang.DuckTyped()]
	public object ShowReticle(object reticleVisibility)
	{
		reticle.gameObject.SetActive(RuntimeServices.UnboxBoolean(reticleVisibility));
		return reticleVisibility;
	}
	
	public void Update()
	{
		rootMaterial.color = Color.Lerp(rootMaterial.color, Color.white, Time.deltaTime * 2);
	}
	
	public void FixedUpdate()
	{
		if (player)
		{
			bool isAiming = false;
			
			if (doFire && allowFire)
			{
				gunSound.Play();
				if (!isAiming)
				{
					StartCoroutine(Fire(weaponSpread, baseFireRate, isAiming));
				}
				else
				{
					StartCoroutine(Fire(0.5f, baseFireRate * 3, isAiming));
				}
			}
			
			reticle.LookAt(player.transform);
			// After LookAt, the extra 270 degrees of yaw turns the reticle's local x axis onto the
			// look direction. Fire copies this yaw, and Bullet moves along local x.
			reticle.eulerAngles = new Vector3(reticle.eulerAngles.x, reticle.eulerAngles.y + 270, reticle.eulerAngles.z);
			
			float distance = Vector3.Distance(transform.position, player.transform.position);
			// Beyond 8 units the enemy stops firing and pushes toward the player; at 8 or closer
			// it fires. For example, a player 12 units away is chased and one 5 units away is shot
			// at.
			if (distance > 8)
			{
				doFire = false;
				
				float force = playerForce;
				if (isAiming)
				{
					force = playerForce * 0.5f;
				}
				Vector3 direction = player.transform.position - transform.position;
				rigidbody.AddForce(direction.x * force * Time.deltaTime, 0, direction.z * force * Time.deltaTime, ForceMode.Impulse);
				if (rigidbody.velocity.magnitude > 3.5f)
				{
					rigidbody.velocity = Vector3.ClampMagnitude(rigidbody.velocity, 3.5f);
				}
			}
			else if (distance < 10)
			{
				doFire = true;
			}
		}
	}
	
	public System.Collections.IEnumerator Fire(float spread, float fireRate, bool isAiming)
	{
		allowFire = false;
		
		Quaternion rot = Quaternion.identity;
		rot.eulerAngles = new Vector3(rot.eulerAngles.x, reticle.rotation.eulerAngles.y, rot.eulerAngles.z);
		if (!isAiming)
		{
			// Adds a random yaw in [-spread, spread] degrees; with weaponSpread at 0.01 the
			// deviation is at most a hundredth of a degree.
			rot.eulerAngles = new Vector3(rot.eulerAngles.x, rot.eulerAngles.y + UnityEngine.Random.Range(-spread, spread), rot.eulerAngles.z);
		}
		UnityEngine.Object.Instantiate(bullet, muzzle.position, rot);
		yield return new WaitForSeconds(fireRate);
		allowFire = true;
	}
	
	public void OnCollisionEnter(Collision collision)
	{
		switch (collision.gameObject.tag)
		{
		case "Bullet":
			// Starting from 200, the 200th bullet hit brings health to exactly 0 and triggers the
			// burst.
			health--;
			rootMaterial.color = Color.black;
			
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
