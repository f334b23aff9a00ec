/*
 * Moves a projectile along its local x axis at speed units per second. It removes itself after
 * three seconds, when no camera sees it, or when it hits anything not tagged Bullet or Ignore, in
 * which case it leaves a hit effect tilted 90 degrees.
 */
using System;
using UnityEngine;

[Serializable]
public class Bullet : MonoBehaviour
{
	public float speed = 1;
	public GameObject lazerHitObject;
	
	public System.Collections.IEnumerator Start()
	{
		yield return new WaitForSeconds(3);
		UnityEngine.Object.Destroy(gameObject);
	}
	
	public void OnBecameInvisible()
	{
		UnityEngine.Object.Destroy(gameObject);
	}
	
	public void Update()
	{
		transform.Translate(speed * Time.deltaTime, 0, 0);
	}
	
	public void OnCollisionEnter(Collision collision)
	{
		switch (collision.gameObject.tag)
		{
		default:
			Quaternion tempRot = Quaternion.identity;
			tempRot.eulerAngles = new Vector3(90, tempRot.eulerAngles.y, tempRot.eulerAngles.z);
			UnityEngine.Object.Instantiate(lazerHitObject, transform.position, tempRot);
			UnityEngine.Object.Destroy(gameObject);
			break;
		case "Bullet":
		case "Ignore":
			break;
		}
	}
}
