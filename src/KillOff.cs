/*
 * Destroys its own game object whenever TriggerEnd is called.
 */
using System;
using UnityEngine;

[Serializable]
public class KillOff : MonoBehaviour
{
	public void TriggerEnd()
	{
		UnityEngine.Object.Destroy(gameObject);
	}
	
	public void Start()
	{
	}
	
	public void Update()
	{
	}
}
