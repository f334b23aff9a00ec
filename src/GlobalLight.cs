using System;
using UnityEngine;
using Boo.Lang.Runtime;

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
		Quaternion tempRotation = dirLightRoot.rotation;
		// Adds to the raw quaternion y component, not to an angle in degrees.
		tempRotation.y = dirLightRoot.rotation.y + Time.deltaTime / 25;
		dirLightRoot.rotation = tempRotation;
	}
}
