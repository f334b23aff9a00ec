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
	/// Writes off-diagonal projection entries to skew the view: horizObl into [0, 2] and [0, 1],
	/// vertObl into [1, 2] and [1, 0].
	/// </summary>
	public void SetObliqueness(float horizObl, float vertObl) {
	    Matrix4x4 mat = GetComponent<Camera>().projectionMatrix;
	    mat[0, 2] = horizObl;
	    mat[0, 1] = horizObl;
	    mat[1, 2] = vertObl;
		mat[1, 0] = vertObl;
	    GetComponent<Camera>().projectionMatrix = mat;
	}
}
