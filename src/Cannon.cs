using UnityEngine;
using UnityEngine.UI;

public class Cannon : MonoBehaviour {
	const int FULLPOWER = 10; //when power reach 10, shoot a bullet
	const float FORCE = 500.0f; //Bullet force
	const float LARGECHARGE = 5.0f; //time window after a normal shot in which the next shot is a larger bullet
	
	/// <summary>
	/// Power of cannon, when power reach 10, the cannon will shoot
	/// A large bullet is shot when the cannon fires again while counter is still above 0
	/// </summary>
	public int _power; 
	
	/// <summary>
	/// Prefabs of bullet, there are two kinds of bullet.
	/// First type is get when power reach 10
	/// Second type is get when power reach 10 while counter is still above 0
	/// </summary>
	public GameObject _bulletPrefab;
	public GameObject _bulletPrefab2;
	
	/// <summary>
	/// animator holds the bump animation
	/// The bump animation will be played when power add +1
	/// </summary>
	public Animator _animator;
	
	/// <summary>
	/// Show the power
	/// Change this text everytime power add +1
	/// </summary>
	public Text _chargeTxt;
	
	/// <summary>
	/// To let who press the key to add power on with this cannon
	/// Assigned in editor
	/// </summary>
	public int _ID;
	
	/// <summary>
	/// This particle system will play when cannon shooted
	/// </summary>
	public ParticleSystem _PS;
	
	/// <summary>
	/// counter is set to LARGECHARGE when a normal bullet is shot and decreases over time
	/// This value will reset to 0 when a large bullet is shot
	/// Must still be above 0 to shoot a large bullet
	/// </summary>
	public float _counter;
	
	/// <summary>
	/// Use to create bump effect, just for fiting in
	/// </summary>
	public float _counterFire;
	
	/// <summary>
	/// key to add power +1
	/// </summary>
	public KeyCode _keycode; 
	
	/// <summary>
	/// Effect when cannon shooted
	/// </summary>
	public GameObject _laserBall;
	public GameObject _laserBall2;
	
	/// <summary>
	/// Used to check whether cannon played fire animation
	/// If yes, give the cannon a bump effect
	/// </summary>
	public bool _isFiring;
	
	public bool _rotatable;
	public float _counterRotate;
	
	
	void Awake(){
		_counter = 0.0f;
		_power = 0;
		_counterFire = 0.0f;
		_isFiring	= false;
	}
	
	/// <summary>
	/// Increase the power by 1, and play the bump effect
	/// </summary>
	public void AddPower(int i_input)
	{
		_power += i_input;
		_animator.SetTrigger("Bump");
		
		// play SFX
		SoundManager.sharedSoundManager().PlaySoundEffect(SoundManager.soundCharge);
		
		// fire if power is full
		if(_power >= FULLPOWER ){
			// Excess power is dropped, not carried over. Power 8 plus a batched 5 from the network
			// gives 13, which fires once and resets to 0.
			_power = 0;
			Fire(1);
		}
		
		//UpdateChargeText
		_chargeTxt.text = _power.ToString();
	}
	
	public void Fire(int i_magnitude)
	{
		_isFiring = true;
		_counterFire = 1.3f;
		_PS.Play();
		
		//shoot the first type of bullet if counter has run out
		if(_counter <= 0.0f){
			//Play sound
			SoundManager.sharedSoundManager().PlaySoundEffect(SoundManager.soundLaser);
			
			GameObject bullet = Instantiate(_bulletPrefab);
			bullet.transform.parent = transform;
			bullet.transform.position = new Vector3(transform.position.x,transform.position.y,1.0f);
			bullet.transform.rotation = transform.rotation;
			bullet.transform.localScale = new Vector3(1,1,1);
			bullet.tag = "Bullet1";
			// Opens the window in which the next full charge fires the large bullet instead.
			_counter = LARGECHARGE;
			
			// Switching the effect off before on restarts it even if it is still active from the
			// previous shot, and hides the other effect.
			_laserBall2.SetActive(false);
			_laserBall.SetActive(false);
			_laserBall.SetActive(true);
		}else{
			//play SFX
			SoundManager.sharedSoundManager().PlaySoundEffect(SoundManager.soundLaserLarge);
			
			//Shoot second type of bullet
			GameObject bullet = Instantiate(_bulletPrefab2);
			bullet.transform.parent = transform;
			bullet.transform.position = new Vector3(transform.position.x,transform.position.y,0.0f);
			bullet.transform.rotation = transform.rotation;
			bullet.transform.localScale = new Vector3(5,5,1);
			// Rotation is set first so that this 20-unit push follows the cannon's facing.
			bullet.transform.position += bullet.transform.up * 20.0f;
			bullet.tag = "Bullet2";
			// Clearing the counter means a third quick shot is a normal one again.
			_counter = 0.0f;
			
			_laserBall.SetActive(false);
			_laserBall2.SetActive(false);
			_laserBall2.SetActive(true);
		}
	
	}
	
	void Update(){
		//Key press on demo mode
		if(Input.GetKeyDown(_keycode)){
			AddPower(1);
		}
		
		//Decrease counter
		_counter-= Time.deltaTime;
		
		// Remote presses collected since the last frame are applied here, from the frame loop, as
		// one AddPower call.
		SocketIO_UpdateCannon();
		
		//rotate the cannon when fired
		if(_isFiring && _rotatable){
			_counterRotate+= Time.deltaTime;
			// Every 3 seconds of wobble the tilt direction flips. Each frame tilts z by 0.1
			// degrees.
			if(_counterRotate >=3.0f){
				dir = -dir;
				_counterRotate = 0;
			}
			Vector3 rot = transform.rotation.eulerAngles;
			Vector3 newRot = new Vector3(rot.x,rot.y,rot.z+0.1f*dir);
			transform.rotation = Quaternion.Euler(newRot);
			_counterFire-= Time.deltaTime;
			// The wobble stops 1.3 seconds after the latest shot, since Fire resets _counterFire.
			if(_counterFire <= 0.0f){
				_isFiring = false;
			}
			
		}
	}
	
	
	
	
	
	//Socket.IO Region
	private int tempPower = 0;
	private int dir = 1;
	
	public void SocketIO_UpdateCannon(){
		if(tempPower > 0){
			// Votes come in on the socket's thread, so the count is taken and reset in one step.
			AddPower(System.Threading.Interlocked.Exchange(ref tempPower, 0));
		}
	}
	
	public void SocketIO_HandleAddPower(){
		System.Threading.Interlocked.Increment(ref tempPower);
	}
	//Socket.IO Region
}
