using UnityEngine;

public class Bullet : MonoBehaviour {
	public int _stage;

	// Use this for initialization
	void Start () {
		// Every bullet is removed 1.3 seconds after spawning, whether or not it hits anything.
		Destroy (gameObject, 1.3f);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
