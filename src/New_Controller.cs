/*
 * Moves a physics-driven player and steers a smoothed orthographic camera from input axes.
 * FixedUpdate reads move and look input, aims the reticle and picks a zoom. It fires through a
 * cooldown coroutine, then builds a camera target from velocity, reticle offset, points of
 * interest and map bounds, and applies movement last. Trigger events collect points of interest,
 * which Update tags with a distance bias that FixedUpdate reads. Bullet hits lower health;
 * reaching zero scatters debris and destroys the object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class New_Controller : MonoBehaviour {

	public bool ignore;
	
	public float cameraZoomRate = 6.0f;
	public Vector3 cameraOffset = new Vector3(0,0,0);
	
	public float playerForce;
	
	public Transform reticle;
	/// <summary>
	/// Recent camera targets: FixedUpdate pushes one per step, and CalculateAveragedCamera averages
	/// them. Start seeds it, so the average never divides by zero.
	/// </summary>
	private UnityScript.Lang.Array cameraHistory = new UnityScript.Lang.Array();
	// Store some points outside the default range that the camera can handle
	private ArrayList pointsOfInterestOuter = new ArrayList();
	private Vector3 pointsOfInterestInner;
	
	public float jumpForce = 300.0f;

	public Transform muzzle;
	
	/// <summary>
	/// Recent zoom targets, capped at 100; ZoomTo sets the camera size to their mean.
	/// </summary>
	private ArrayList zoomHistory = new ArrayList();

	public int mapWidth = 10;
	public int mapHeight = 10;

	public Transform retDot;
	
	public GameObject bullet;
	public float weaponSpread = 0.01f;
	
	public Camera cam;
	
	public float cameraCloseIn = 4;
	public float cameraSlightlyOut = 6;
	public float cameraCompletelyOut = 10;
	
	private bool allowFire = true;
	private Vector3 lastPosition;
	private AudioSource gunSound;
	public float baseFireRate = 0.09f;
	/// <summary>
	/// Move axes captured in FixedUpdate and used by MovePlayer at its end.
	/// </summary>
	private float x;
	private float y;
	
	public GameObject rootMaterialObj;
	private Material rootMaterial;
	private Color defaultColor;
	
	public GameObject explosionBit;

	public int health = 200;
	private int maxHealth;
	
	/// <summary>
	/// Last averaged size from ZoomTo. Point-of-interest zoom adds to it, and it is restored when
	/// none are active.
	/// </summary>
	private float currentZoom;

	void Start(){
		currentZoom = cameraCloseIn;
		this.lastPosition = this.transform.position;
		this.gunSound = (AudioSource)this.gameObject.GetComponent(typeof(AudioSource));
		cameraHistory.push(this.transform.position);
		
		this.rootMaterial = this.rootMaterialObj.renderer.material;
		this.defaultColor = this.rootMaterial.color;
		
		this.maxHealth = this.health;
		StartCoroutine(Heal());
	}
	
	/**
	 * Heal over time
	 * 1 life every second
	 */
	public IEnumerator Heal(){
		// Loops for the object's lifetime, adding one point per second while below the starting
		// health.
		while(true){
			if(health < maxHealth){
				health++;
			}
			yield return new WaitForSeconds(1);
		}
	}
	
	/**
	 * Movement Controls
	 */	
	public void MovePlayer (bool isPlayerAiming)
	{
		// Force is halved while aiming. The impulse acts on world x and z, then speed is clamped
		// to 3.5.
		float currentForce = playerForce;
		if(isPlayerAiming){
			currentForce = playerForce * .5f;
		}
		rigidbody.AddForce(x * currentForce * Time.deltaTime, 0f, y * currentForce * Time.deltaTime, ForceMode.Impulse);		
		if(rigidbody.velocity.magnitude > 3.5f ){
			rigidbody.velocity = Vector3.ClampMagnitude(rigidbody.velocity, 3.5f);
		}
	}
	
	public object ShowReticle(object reticleVisibility){
		bool visible = (bool)reticleVisibility;
		reticle.gameObject.SetActive(visible);
		return reticleVisibility;
	}
	
	public float ZoomTo(float zoomAmount, float zoomRate){
		float distance = Mathf.Abs(cam.orthographicSize - zoomAmount);
		zoomRate = zoomRate * distance;
		// Each call adds one sample, so a new target takes effect gradually. Example: history [4,
		// 4] plus 6 gives size 4.67.
		zoomHistory.Add(zoomAmount);
		
		if(zoomHistory.Count > 100){
			zoomHistory.RemoveAt(0);
		}
		float all = 0;
		
		for(int i = 0; i < zoomHistory.Count; i++){
			float current = (float)zoomHistory[i];
			all += current;
		}
		
		float value = all / zoomHistory.Count;
		
		cam.orthographicSize = value;
		
		currentZoom = cam.orthographicSize;
		
		// Returns the requested target, not the averaged size that was applied.
		return zoomAmount;
	}
	
	public Quaternion CalculateReticleRotation (Transform reticleObjectToSet)
	{
		float newX = Input.GetAxis("LookHorizontal");
		float newY = Input.GetAxis("LookVertical");

		Quaternion rot = Quaternion.identity;
		// Heading in degrees from the look stick. Example: stick (0, 1) gives 90; no input gives
		// 0.
		rot.eulerAngles = new Vector3(0, Mathf.Atan2(newY, newX) * Mathf.Rad2Deg, 0);
		reticleObjectToSet.rotation = rot;
		
		return reticleObjectToSet.rotation;
	}
	
	public void OnTriggerEnter(Collider other){
		if(other.tag == "POI_Outer"){
			var poiHash = new Hashtable();
			poiHash.Add("position", other.transform.position);
			poiHash.Add("object", other.gameObject);
			// Entries start with only position and object. Update adds the bias and letterbox keys
			// that FixedUpdate reads.
			pointsOfInterestOuter.Add(poiHash);
		}
	}
	
	/*
	 * Determine if we're outside an outer POI
	 */
	public void OnTriggerExit(Collider other){
		var exitedObject = other.gameObject;
		for(var i = 0; i< pointsOfInterestOuter.Count;i++){
			var poiEntry = (Hashtable)this.pointsOfInterestOuter[i];
			GameObject poiObject = (GameObject)poiEntry["object"];
			if(poiObject == exitedObject){
				this.pointsOfInterestOuter.RemoveAt(i);
			}
		}
	}
	
	public void Update(){
		this.rootMaterial.color = Color.Lerp(this.rootMaterial.color, this.defaultColor, Time.deltaTime * 2f);
		
		var activePOIs = new ArrayList();
		
		// Loop over all known points of interest
		for(var i = 0; i < this.pointsOfInterestOuter.Count;i++){
			var state = (Hashtable)pointsOfInterestOuter[i];
			var poiObject = (GameObject)state["object"];
			
			if(!poiObject){
				this.pointsOfInterestOuter.RemoveAt(i);
				i--;
			}else{
				var poi = (PointOfInterest)poiObject.GetComponent(typeof(PointOfInterest));
				
				var innerRadius = poi.GetInnerRadius();
				var outerRadius = poi.GetOuterRadius();
				
				
				var diag = Vector3.Distance(this.transform.position, poiObject.transform.position);
				
				
				// Bias is 1 at the inner radius and 0 at the outer. Example: inner 4, outer 11 and
				// distance 7.5 give 0.5.
				var poiBias = 1.0f - ((diag - innerRadius) / (outerRadius - innerRadius));
				
				var poiHash = new Hashtable();
				poiHash.Add("position", poiObject.transform.position);
				poiHash.Add("object", poiObject);
				poiHash.Add("bias", poiBias);
				
				poiHash.Add("showLetterbox", poi.showLetterbox);
				
				activePOIs.Add(poiHash);
			}
		}
		// The rebuilt list replaces the old one, so each surviving entry now carries bias and
		// letterbox values.
		this.pointsOfInterestOuter = activePOIs;
		
	}
	
	public void FixedUpdate(){
		var reticleVisible = false;
		var diff = new Vector3();
		
		Debug.DrawLine(this.transform.position, this.transform.position + this.rigidbody.velocity, Color.red);
		Debug.DrawLine(this.transform.position, this.transform.position + this.reticle.right, Color.blue);
		
		this.x = Input.GetAxis("Horizontal");
		this.y = Input.GetAxis("Vertical");
		
		var aiming = Input.GetButton("Aim");
		
		this.CalculateReticleRotation(this.reticle);
		
		// Both look axes inside a 0.005 dead zone mean no aim: the reticle is hidden and zoom
		// eases to close-in.
		if((Mathf.Abs(Input.GetAxis("LookHorizontal")) < 0.005f) && (Mathf.Abs(Input.GetAxis("LookVertical")) < 0.005f)){
			this.ShowReticle(false);
			reticleVisible = false;
			this.ZoomTo(cameraCloseIn, cameraZoomRate);
		}else{
			
			this.ShowReticle(true);
			reticleVisible = true;
			this.CalculateReticleRotation(this.reticle);
			// Aiming eases the reticle dot toward 9 and zooms fully out; otherwise toward 5 and
			// slightly out.
			if(aiming && (reticleVisible != false)){
				var pos = this.retDot.localPosition;
				pos.x = Mathf.Lerp(pos.x, 9, Time.deltaTime * 5);
				this.retDot.localPosition = pos;
				this.ZoomTo(this.cameraCompletelyOut, cameraZoomRate);
				
			}else{	
				var pos = this.retDot.localPosition;
				pos.x = Mathf.Lerp(pos.x, 5, Time.deltaTime * 5);
				this.retDot.localPosition = pos;
				this.ZoomTo(this.cameraSlightlyOut, cameraZoomRate);
			}
			
			// Trigger Fire
			if(Input.GetAxis("RightTrigger") > 0 || (Input.GetAxis("LeftTrigger")>0)){
				// Unaimed shots add spread and a camera kick opposite the reticle. Aimed shots
				// fire straight, because Fire skips spread then, at triple the interval.
				if(this.allowFire){
					this.gunSound.Play();
					if(!aiming){
						diff = (this.reticle.right * UnityEngine.Random.Range(0.02f,0.07f) * -1);
						StartCoroutine(this.Fire(this.weaponSpread, this.baseFireRate, aiming));
					}else{
						StartCoroutine(this.Fire(0.5f, this.baseFireRate * 3f, aiming));
					}
				}
			}
		}
		
		var newPosition = new Vector3();
		
		// The camera target leads the player by 0.15 of velocity; at speed 3.5 that is 0.525
		// units.
		newPosition.x = this.transform.position.x + (this.rigidbody.velocity.x * 0.15f);
		newPosition.z = this.transform.position.z + (this.rigidbody.velocity.z * 0.15f);
		
		if(reticleVisible){
			// Shifts the target by half the reticle dot distance along the aim, e.g. 4.5 units
			// once the dot reaches 9.
			newPosition.x = newPosition.x + (this.reticle.right.x * this.retDot.localPosition.x * 0.5f);
			newPosition.z = newPosition.z + (this.reticle.right.z * this.retDot.localPosition.x * 0.5f);
		}
		
		var playerScreenPos = this.cam.WorldToScreenPoint(this.transform.position);
		
		var playerWidthToCenter = Mathf.Min(playerScreenPos.x, this.cam.pixelWidth - playerScreenPos.x);
		var playerHeightToCenter = Mathf.Min(playerScreenPos.y, this.cam.pixelHeight - playerScreenPos.y);
		
		
		// Fraction of the half-screen to the nearest edge on each axis: 1 at center, 0 at an edge.
		// Their product weakens POI pull near the edges. Example: a quarter width from the left,
		// vertically centered, gives 0.5.
		var xPerc = playerWidthToCenter / (this.cam.pixelWidth / 2f);
		var yPerc = playerHeightToCenter / (this.cam.pixelHeight / 2f);
		
		var del = xPerc * yPerc;

		if(this.pointsOfInterestOuter.Count > 0){
			// Another POI nearby, adjust camera to show both
			for(var pI = 0; pI < this.pointsOfInterestOuter.Count;pI++){
				var poiPosition = (Hashtable)this.pointsOfInterestOuter[pI];
				var poiPos = (Vector3)poiPosition["position"];
				var poiBias = (float)poiPosition["bias"];
				
				var showLetterbox = (bool)poiPosition["showLetterbox"];
				
				// Each point zooms out by its bias and pulls the target toward itself by bias
				// times del. Lerp clamps that to 0..1, so points past the outer radius do not
				// pull.
				this.ZoomTo(this.currentZoom + poiBias, cameraZoomRate);
				newPosition = Vector3.Lerp(newPosition, poiPos, poiBias * del);
			}
		}else{
			// With no active points, the size snaps back to the last averaged zoom.
			this.cam.orthographicSize = this.currentZoom;
		}
		
		// Averaged before this step's target is pushed, so the camera follows the previous
		// targets.
		var averagedCameraPosition = this.CalculateAveragedCamera(this.cameraHistory, 40);
		
		// Determine if enemies are nearby
		
		var enemyMask = 1 << 10;
		
		var enemies = Physics.OverlapSphere(this.transform.position, 11, enemyMask);
		
		// Calculate a virtual center, between enemies
		if(enemies.Length > 0){
			var enemyCenter = new Vector3();
			var furthestFromCenter = 0f;
			
			// Add player to interest list
			enemyCenter += this.transform.position;
			
			// add enemies
			for(var i = 0; i < enemies.Length; i++){
				enemyCenter += enemies[i].transform.position;
				
				furthestFromCenter = Mathf.Max(furthestFromCenter, Vector3.Distance(enemies[i].transform.position, this.transform.position));
			}
			
			// Fits the farthest enemy plus 2 units, e.g. an enemy at 7 gives a size target of 9.
			// The center is only drawn for debugging.
			this.ZoomTo(furthestFromCenter + 2, cameraZoomRate);
			
			var averaged = enemyCenter / (enemies.Length + 1);
			Debug.DrawLine(averaged, transform.position);
		
		}
		
		var startX = this.transform.position.x;
		var startZ = this.transform.position.z;
		
		var camPosition = this.cam.transform.position;
		// Moves 85% of the way toward the average each step, on x and z; height is left unchanged.
		camPosition.x = Mathf.Lerp(camPosition.x, averagedCameraPosition.x, 0.85f);
		this.cam.transform.position = camPosition;
		camPosition = this.cam.transform.position;
		camPosition.z = Mathf.Lerp(camPosition.z, averagedCameraPosition.z, 0.85f);
		this.cam.transform.position = camPosition;
		
		
		// Outside the z bounds the target keeps the camera's current z, so following stops on that
		// axis; x is handled the same way below.
		if((startZ >= -this.mapHeight) && (startZ <= this.mapHeight)){
			newPosition.z = newPosition.z + this.cameraOffset.z;
		}else{
			newPosition.z = this.cam.transform.position.z;
		}
		
		if((startX < -this.mapWidth) || (startX > this.mapWidth)){
			newPosition.x = this.cam.transform.position.x;
		}
		
		this.cameraHistory.push(newPosition);
		
		// The kick is added after smoothing; diff stays zero unless an unaimed shot fired this
		// step.
		this.cam.transform.position = this.cam.transform.position + diff;
		
		this.MovePlayer(reticleVisible && aiming);
		
	}
	
	public void ShowLetterbox(){
		var rect = cam.rect;
		// Eases toward 90% height at a 5% offset, leaving bars at top and bottom.
		rect.height = Mathf.Lerp(rect.height, 0.9f, Time.deltaTime/2);
		cam.rect = rect;
		
		
		rect = cam.rect;
		rect.y = Mathf.Lerp(rect.y, 0.05f, Time.deltaTime/2);
		cam.rect = rect;
	}
	
	
	public void HideLetterbox(){
		var rect = cam.rect;
		rect.height = Mathf.Lerp(rect.height, 1f, Time.deltaTime/2);
		cam.rect = rect;
		
		
		rect = cam.rect;
		rect.y = Mathf.Lerp(rect.y, 0f, Time.deltaTime/2);
		cam.rect = rect;
	}

	/*
	 * Average of cameras
	 */
	public Vector3 CalculateAveragedCamera (UnityScript.Lang.Array cameraPositionHistory, int cameraCountLimiter)
	{
		// Drops at most one oldest entry per call. With one push per step, the average covers at
		// most cameraCountLimiter entries.
		if (cameraPositionHistory.length > cameraCountLimiter) 
			cameraPositionHistory.Shift ();
		
		var average = new Vector3 ();
		for (var i = 0; i < cameraPositionHistory.length; i++) {
			Vector3 pos = (Vector3)cameraPositionHistory[i];
			average += pos;
		}
		
		return average / cameraPositionHistory.length;

	}
	
	/*
	 * Fire ze mothafuckin lazers
	 */
	public IEnumerator Fire(float spread, float fireRate, bool isAiming){
		this.allowFire = false;
		
		var rot = Quaternion.identity;
		
		var ptRot = rot.eulerAngles;
		// Keeps only the reticle's yaw; unaimed shots add a random yaw of up to ±spread degrees.
		ptRot.y = this.reticle.rotation.eulerAngles.y;
		rot.eulerAngles = ptRot;
		if(!isAiming){
			var ptRot1 = rot.eulerAngles;
			ptRot1.y = ptRot1.y + UnityEngine.Random.Range(-spread, spread);
			rot.eulerAngles = ptRot1;
		}
		Instantiate(this.bullet, muzzle.position, rot);
		yield return new WaitForSeconds(fireRate);
		this.allowFire = true;
	}

	/*
	 * Explosion!
	 */
	public void OnCollisionEnter(Collision collision){
		var hitTag = collision.gameObject.tag;
		if(hitTag == "Bullet"){
			// Each bullet hit costs one point and flashes red, which Update fades out.
			this.health = this.health - 1;
			rootMaterial.color = Color.red;
			// Only exactly zero triggers 90 debris pieces with random force from 4 to 80, then
			// destruction.
			if(this.health == 0){
				for(var i = 0; i < 90; i++){
					var clone = (GameObject)Instantiate(explosionBit, this.transform.position, UnityEngine.Random.rotation);
					clone.rigidbody.AddRelativeForce(clone.transform.forward * UnityEngine.Random.Range(4f,80f));
				}
				Destroy(this.gameObject);
			}
		}
	}

	/*
	 * Debounce key events
	 * Clear the ignore flag after 2 seconds
	 */
	public IEnumerator ToggleIgnore(){
		yield return new WaitForSeconds(2);
		this.ignore = false;
		
	}
} //end New_Controller class
