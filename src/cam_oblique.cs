using UnityEngine;

[System.Serializable]
public class cam_oblique : MonoBehaviour {
	
	
	public float horizObl;
	public float vertObl;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
		// Reapplied every frame so inspector changes take effect immediately.
		SetObliqueness(horizObl, vertObl);
	}
	
	/// <summary>
	/// Makes the view oblique: x and y shift with depth, by horizObl through [0, 2] and by vertObl
	/// through [1, 2].
	/// </summary>
	public void SetObliqueness(float horizObl, float vertObl) {
	    Matrix4x4 mat = GetComponent<Camera>().projectionMatrix;
	    mat[0, 2] = horizObl;
	    mat[1, 2] = vertObl;
	    GetComponent<Camera>().projectionMatrix = mat;
	}
}
