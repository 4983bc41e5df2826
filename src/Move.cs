using UnityEngine;

/// <summary>
/// Ping-pongs along its local x axis at one unit per second. It goes left for just over ten
/// seconds, then right until the timer drops below zero.
/// </summary>
public class Move : MonoBehaviour {


	private float timer;
	private int direction;
	// Use this for initialization
	void Start () {
		timer = 0f;
		direction = -1;
	}
	
	// Update is called once per frame
	void Update () {
		if (direction < 0) {
			timer += Time.deltaTime;
			transform.position += transform.right * -Time.deltaTime;
			if (timer > 10){
				direction = 1;
			}
		} else  {
			timer -= Time.deltaTime;
			transform.position += transform.right * Time.deltaTime ;
			if (timer < 0){
				direction = -1;
			}
		}
	}
}
