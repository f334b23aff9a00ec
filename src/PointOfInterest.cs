using UnityEngine;


[System.Serializable]
public class PointOfInterest : MonoBehaviour {

	// How much the highest distance will imact in the camera location
	private float outerBias = 0.25f;
	// How much the camera will be effected by the lowest distance from POI
	private float innerBias = 1;
	
	
	// The distance from the central point for the camera to be effected
	private float innerRadius = 10.0f;
	private float outerRadius = 1.0f;

	private SphereCollider sCollider;
	// Determine if the letterbox should be shown for this object
	public bool showLetterbox = true;
	
	// Use this for initialization
	void Start () {
		this.sCollider = (SphereCollider)this.gameObject.GetComponent(typeof(SphereCollider));
		
		// Make collider a little bigger to ensure champ will
		// Collide with the poi before camera transfers to POI
		this.sCollider.radius = this.sCollider.radius * 1.25f;
		
		// Calculate the distance accounting for scale
		this.outerRadius = (this.transform.localScale.magnitude * this.sCollider.radius);
		// Inner radius is fixed at 1/2.75 of the outer radius; e.g. outer 5.5 gives inner 2.
		this.innerRadius = this.outerRadius / 2.75f;
	}
	
	public float GetInnerRadius(){
		return innerRadius;
	}
	
	public float GetOuterRadius(){
		return outerRadius;
	}
	// Update is called once per frame
	void Update () {}
} //end POI class
