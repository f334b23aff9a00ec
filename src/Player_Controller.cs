using UnityEngine;

[System.Serializable]
public class Player_Controller : MonoBehaviour {

	private Animator animator;
	
	// Use this for initialization
	void Start ()  {
		this.animator = (Animator)GetComponent("Animator");
	}
	
	// Update is called once per frame
	void Update () {
		var y = Input.GetAxis("Vertical");
		var x = Input.GetAxis("Horizontal");
		
		// Cast truncates, so partial stick input gives 0; full input along either axis, in either
		// direction, gives 1.
		this.animator.SetInteger("Speed", (int)Mathf.Max(Mathf.Abs(y),Mathf.Abs(x)));
		
		// W
		if(y > 0){
			this.animator.SetInteger("Direction", 2);
		}else if(y < 0){
			this.animator.SetInteger("Direction", 0);
		}else if(x > 0){
			this.animator.SetInteger("Direction", 1);
		}else if(x < 0){
			this.animator.SetInteger("Direction", 3);
		}
	
	}
	
} //end player_controller class
