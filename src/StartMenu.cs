using UnityEngine;

public class StartMenu : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Loads the first game scene by name, and that name must be in the build's scene list.
	/// </summary>
	public void GameBegin() {
		// begin the game
		Application.LoadLevel("GameScene");
	}
}
