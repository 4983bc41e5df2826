using UnityEngine;

/// <summary>
/// Follows tagged waypoints in BasicSeek. A hit runs GetHit, then Shake, then CrazySeek for about a
/// second, then BasicSeek again. After Die it waits five seconds and loads the next scene.
/// </summary>
public class MonsterAI : MonoBehaviour {

	// level to be loaded
	public float levelName;
	// monster max speed
	public float max_Velocity = 5f; 
	public float max_carzyVelocity = 15f;

	// Hurt monster flag
	public bool isHit;																						

	// total health points
	public float MAX_HEALTH;																				

	// hurt parameter 1 for Bullet 1 (red)
	public float hurtPoint;																					

	// hurt parameter 2 for Bullet 2 (blue)
	public float hurtPoint2;

	// AI state
	public enum AIState {
		BasicSeek,
		CrazySeek,
		GetHit,
		Shake,
		Die
	}
	public AIState aiState;
	public Animator animator;
	public GameObject healthBar;
	public GameObject camera;
	public Transform bloodParticle;
	public Transform dieParticle;
	public bool isDie;
	// health bar background
	private GameObject healthBackgroud;
	
	// camera: original position of camera
	// circleCenter: center of side party path
	// wanderforce: random force when the path split
	// velocity: facing direction
	// accerlation: 
	// steering: steering when rotating
	// futurePositon: target way point
	// shakeDirection: x or y axis for shaking camera
	private Vector3 cameraOriginPosition, circleCenter, wanderForce, velocity, accerlation, steering, futurePositon, shakeDirection;

	// parameteres for camera shaking
	private float shakeTimes, shakeDecay, shakeIntensity;

	// timer for the last state that monster will keep
	private float crazyTimer;

	// current index of way point
	private int wayPointIndex;

	private float healthPoint;

	private float loadTimer;

	// total number of waypoint
	public GameObject[] wayPoints = new GameObject[50];
	
	// Use this for initialization
	void Start () {
		// add all waypoints in to wayPoints list
			wayPoints = GameObject.FindGameObjectsWithTag ("WayPoint");
		wayPointIndex = 0;

		// initial wanderforce of monster moving direction x and y
		velocity = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);

		// set initial AI state for searching way point
		aiState = AIState.BasicSeek;

		shakeDirection = new Vector3 (2f, 0, 0);
		shakeIntensity = 0.1f;
		shakeDecay = 0.0006f;
		shakeTimes = 1;
		crazyTimer = 0;
		// fist time it will not shake and go crazy
		isHit = false;

		camera = GameObject.Find ("Main Camera");
		if (camera != null) {
			cameraOriginPosition = camera.transform.position;
		} else {
			Debug.LogError("No camera");
		}

		// find health and health background gameobject
		healthBackgroud = GameObject.Find ("healthBackground");
		healthBar = GameObject.Find ("healthBar");

		// set initial health
		healthPoint = MAX_HEALTH;

		// reset Die timer
		loadTimer = 0;

		// set monster status =: live
		isDie = false;
	}
	
	// Update is called once per frame
	void Update () {

		// if monster was hit
		if (isHit) {
			// change AIstate to GetHit
			aiState = AIState.GetHit;
			// A hit overrides whatever state is running, and clearing the flag means each hit is
			// handled once.
			isHit = false;
		}

		// if monster doesn't die
		if (!isDie){
			switch (aiState) {
				case AIState.BasicSeek :
					// run
					animator.SetTrigger("Run");

					// select next way point
					RandomPosition();

					// run
					AI_Run();
					break;
				case AIState.GetHit :
					// hit
					animator.SetTrigger("Hit");

					// hit
					hit();

					// change AIstate to Shake
					aiState = AIState.Shake;
					break;
				case AIState.Shake :
					// if shaking is finish 
					if (shake()){
						// run
						animator.SetTrigger("Run");

						// change AIstate to CrazySeek
						aiState = AIState.CrazySeek;
					}
					break;
				case AIState.CrazySeek :
					// run
					animator.SetTrigger("Run");

					// select next way point
					RandomPosition();

					// if crazyseek is finish
					if(crazySeek()){
						// change AIstate to BasicSeek
						aiState = AIState.BasicSeek;
					}
					break;
				case AIState.Die :

					// Die lasts a single frame, because setting isDie sends later frames to the
					// load countdown.
					animator.SetTrigger ("Die");
					// stop monster
					Destroy (healthBar.gameObject);
					Destroy (healthBackgroud.gameObject);
					isDie = true;
					break;
			}
		}

		// if monster died
		else {
			// until monster play dying animation
			loadTimer += Time.deltaTime;
			if (loadTimer > 5){
				// get current level
				Debug.Log("level" + levelName);
				// levelName 1 to 3 advance to the next game scene and 4 returns to the start
				// scene; any other value loads nothing.
				if (levelName == 1) {
					Application.LoadLevel ("GameScene2");
				}
				if (levelName == 2) {
					Application.LoadLevel ("GameScene3");
				}
				if (levelName == 3) {
					Application.LoadLevel ("GameScene4");
				}
				if (levelName == 4) {
					Application.LoadLevel ("StartScene");
				}
			}
		}
	}

	/// <summary>
	/// Collision detection
	/// </summary>

	void OnTriggerEnter2D(Collider2D col) {
		// if hit by bullet 1
		// bullet 1 has higher hurt point but lower fireral speed
		if (col.gameObject.tag == "Bullet1") {
			// if monster won't die
			if (healthPoint - hurtPoint > 100){
				// disable collider before shaking camera
				GetComponent<Collider2D>().enabled = false;

				// decrease health bar
				decreaseHealth(hurtPoint);

				// fired blood particle
				Instantiate(bloodParticle, transform.position + new Vector3(0, 0, -3), Quaternion.identity);

				// set hitting flag
				isHit = true;

				// set monster them crazy (velocity 1)
				max_carzyVelocity = 1;

				// play shooting sound
				SoundManager.sharedSoundManager().PlaySoundEffect(SoundManager.soundHit); // static function called directly from class
				SoundManager.sharedSoundManager().PlaySoundEffect(SoundManager.soundExplosion);
			}
			// if monster will die
			else{
				// A hit that would leave 100 health or less kills instead of damaging. With
				// MAX_HEALTH 1000 and hurtPoint 200, four hits take it from 1000 to 200 and the
				// fifth kills it. healthPoint is not reduced on the killing hit.
				healthBar.transform.localScale = new Vector3(0, 0, 0);
				aiState = AIState.Die;
			}
		}

		// if hit by bullet 2
		// bullet 2 has lower hurt point but higher fireral speed
		else if (col.gameObject.tag == "Bullet2") {
			if (healthPoint - hurtPoint2 > 100){
				// The collider stays off until shake() finishes, so a bullet lands only once per
				// hit-and-shake cycle.
				GetComponent<Collider2D>().enabled = false;
				decreaseHealth(hurtPoint2);
				Instantiate(bloodParticle, transform.position + new Vector3(0, 0, -3), Quaternion.identity);
				isHit = true;

				// set monster them crazy (velocity 7)
				max_carzyVelocity = 7;

				// play shooting sound
				SoundManager.sharedSoundManager().PlaySoundEffect(SoundManager.soundHit); // static function called directly from class
				SoundManager.sharedSoundManager().PlaySoundEffect(SoundManager.soundExplosion);
			}
			else{
				healthBar.transform.localScale = new Vector3(0, 0, 0);
				aiState = AIState.Die;
			}
		}
	}

	/// <summary>
	/// Decreases the health of monster.
	/// </summary>
	void decreaseHealth(float hurt) {
		// Runs entirely within one frame, where Time.deltaTime is constant. With deltaTime 0.02 it
		// loops 50 times, each removing 0.02*hurt/MAX_HEALTH, so the bar's x scale drops by about
		// hurt/MAX_HEALTH in one step. A full bar therefore has x scale 1.
		for (float x = 0f; x < 1f && healthBar != null; x += Time.deltaTime) 
		{			
			healthBar.transform.localScale -= new Vector3 (Time.deltaTime * hurt / MAX_HEALTH, 0, 0);
		}
		healthPoint -= hurt;
	}

	/// <summary>
	/// AI
	/// Basic seek.
	/// </summary>
	void basicSeek () {
		// cauculate and increase monster velocity
		Vector3 desired = futurePositon - transform.position;
		// Desired velocity points at the waypoint at full speed, and steering is the change needed
		// to reach it.
		desired.Normalize ();
		desired *= max_Velocity;
		
		// cauculate and update steering
		steering = desired - this.velocity;
		// Steering and velocity are both clamped to max_Velocity; e.g. a speed of 6 with max 5 is
		// scaled by 5/6.
		if (steering.magnitude > max_Velocity) {
			steering *= max_Velocity / steering.magnitude;
		}

		// caculate and update velocity
		this.velocity += steering * Time.deltaTime;
		if (this.velocity.magnitude > max_Velocity) {
			this.velocity *= max_Velocity / this.velocity.magnitude;
		}
		
		transform.position += this.velocity * Time.deltaTime;
	}

	/// <summary>
	/// Monster get hit
	/// </summary>
	void hit () {
		// These replace Start's values on every hit. shake() and cameraShake() each subtract
		// shakeDecay, so intensity falls 0.002 per frame and a shake lasts 30 frames.
		shakeIntensity = 0.06f;
		shakeDecay =  0.001f;
	}


	/// <summary>
	/// Camera shake
	/// </summary>
	void cameraShake(){
		// Offsets accumulate from frame to frame. shake() restores cameraOriginPosition when the
		// shake ends.
		camera.transform.position = camera.transform.position + Random.insideUnitSphere * shakeIntensity;
		transform.rotation = new Quaternion (
			camera.transform.rotation.x + Random.Range (-shakeIntensity, shakeDecay) * .2f,
			camera.transform.rotation.y + Random.Range (-shakeIntensity, shakeDecay) * .2f,
			camera.transform.rotation.z + Random.Range (-shakeIntensity, shakeDecay) * .2f,
			camera.transform.rotation.w + Random.Range (-shakeIntensity, shakeDecay) * .2f);
		shakeIntensity -= shakeDecay;
	}


	/// <summary>
	/// Shake.
	/// </summary>
	bool shake () {
		// sake and up down the monster for ix seconds
		if (shakeIntensity > 0) {
			cameraShake ();
			// updatet its postion
			transform.position = transform.position + shakeDirection * shakeIntensity;

			// up down
			if (shakeTimes == 1){
				// Only the first shake after Start doubles the step, from +2 to -4 on x. After
				// that the step stays at size 4 and flips sign each frame, so the monster jitters
				// around its position.
				shakeDirection *= -2;
				shakeTimes = 2;
			}else{
				shakeDirection *= -1;
			}

			shakeIntensity -= shakeDecay;
			return false;
		} 

		// stop shaking
		else {		
			// reset camera
			camera.transform.position = cameraOriginPosition;
			// enable collider
			GetComponent<Collider2D>().enabled = true;
			return true;
		}
	}

	/// <summary>
	/// AI seek method
	/// </summary>
	void AI_Run () {
		basicSeek();
	}

	/// <summary>
	/// crazy seek
	/// </summary>
	bool crazySeek () {

		// update crazy timer
		if (crazyTimer > 1) {
			// The timer is reset on exit so the next crazy phase again lasts just over a second.
			// On this frame the monster does not move.
			crazyTimer = 0;
			return true;
		} 
		else {
			crazyTimer += Time.deltaTime;
		}

		// caculate and increase monster velocity
		Vector3 desired = futurePositon - transform.position;
		desired.Normalize ();
		// Scaling desired far beyond max_carzyVelocity keeps steering almost always clamped,
		// giving the sharpest turn toward the waypoint.
		desired *= max_carzyVelocity * 100;
		
		// caculate and update steering
		steering = desired - this.velocity;
		if (steering.magnitude > max_carzyVelocity) {
			steering *= max_carzyVelocity / steering.magnitude;
		}

		// calculate and update velocity
		this.velocity += steering * Time.deltaTime;
		if (this.velocity.magnitude > max_carzyVelocity) {
			this.velocity *= max_carzyVelocity / this.velocity.magnitude;
		}
		
		transform.position += this.velocity * Time.deltaTime;

		return false;

	}

	/// <summary>
	/// go to next way point
	/// </summary>
	void RandomPosition () {

		// if last way point out of index go to fits 
		if (wayPointIndex > wayPoints.Length - 1) {
			// Wraps to the first waypoint after the last, so at least one waypoint must exist. The
			// order is whatever FindGameObjectsWithTag returned.
			wayPointIndex = 0;
		}

		// get current way point
		futurePositon = wayPoints [wayPointIndex].transform.position;

		// if monster touch the way point go to next one
		if (Vector2.Distance(transform.position, futurePositon) < 0.5f){
			// Distance is measured in 2D, ignoring z. The index advances within 0.5 units, and the
			// new target is picked on the next call.
			wayPointIndex += 1;
		}
	}
}
