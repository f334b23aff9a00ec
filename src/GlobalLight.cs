using System;
using UnityEngine;

[Serializable]
public class GlobalLight : MonoBehaviour
{
	private Light dirLight;
	private Transform dirLightRoot;
	
	public void Start()
	{
		dirLight = (Light) gameObject.GetComponent(typeof(Light));
		dirLightRoot = transform.parent;
	}
	
	public void Update()
	{
		// Exponential dimming: about 37 percent of the intensity remains after 25 seconds.
		dirLight.intensity = Mathf.Lerp(dirLight.intensity, 0, Time.deltaTime / 25);
		// Turns the root around y by one degree every 25 seconds, keeping its tilt.
		Vector3 tempRotation = dirLightRoot.eulerAngles;
		tempRotation.y = tempRotation.y + Time.deltaTime / 25;
		dirLightRoot.eulerAngles = tempRotation;
	}
}
