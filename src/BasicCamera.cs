using UnityEngine;

/**
 * Basic Camera 
 */
[System.Serializable]
public class BasicCamera : MonoBehaviour
{	
	public double speed = 1f;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// speed is a double, so the product is cast back to float for Translate.
		var horz = (float)((Input.GetAxis ("Horizontal") * speed) * Time.deltaTime);
		var vert = (float)((Input.GetAxis ("Vertical") * speed) * Time.deltaTime);
		transform.Translate (horz, vert, 0);
	}
}
