using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using SocketIOClient;

/// <summary>
/// Links the socket to the scene. Letters A to F power cannons, any other text scrolls in the chat
/// list, and a 60 second countdown reloads the level when it runs out.
/// </summary>
public class GameManager : MonoBehaviour {

	public List<Cannon> cannons;
	/* ListText */
	public Text _list;
	/* Timer */
	public Text _timer;
	/* Address of the game's socket.io server */
	public string _serverURL = "http://203.0.113.10:8080/";
	SocketIOClient.Client socket;

	// Monster AI
	private GameObject monster;

	// Timer
	float Timer;
	bool isDie;

	private List<string> temp_msgs = new List<string>(); 

	// Use this for initialization
	void Start () {	

		monster = GameObject.FindGameObjectWithTag("Monster");
		isDie = monster.GetComponent<MonsterAI> ().isDie;

		socket = new SocketIOClient.Client(_serverURL);
		// The handler is attached before connecting, so events that arrive right after the
		// connection are still handled.
		socket.Message += SocketMessage;

		socket.Connect();

		socket.Emit("showType", "unity");

		// Initial Timer
		Timer = 60f;
	}

	/* ListText */
	void AddNewToList (string i_name) {
		/* Set maxmium text lenth */
		if (_list.text.Length > 3000) {
			// New names are prepended, so the oldest entries sit at the end. Text over 3000
			// characters is cut at the first newline at or after index 1200, dropping that tail;
			// with no newline there it stays whole.
			int start = _list.text.IndexOf ('\n', 1200);
			if (start >= 0)
				_list.text = _list.text.Substring (0, start);
		}
		// The newest entry goes on top, separated by a blank line.
		_list.text = i_name + "\n\n" + _list.text;
	}

	// Update is called once per frame
	void Update () {

		/* Update Timer text */
		if (!monster.GetComponent<MonsterAI> ().isDie) {
			// The countdown pauses once the monster is dying, so time running out cannot interrupt
			// the death sequence.
			Timer = Timer - Time.deltaTime;
		}

		// Decimal point
		float shownTime = (int)(Timer * 10) / 10f;
		if ((shownTime * 10) % 10 == 0)
			_timer.text = shownTime.ToString () + ".0";
		else
			_timer.text = shownTime.ToString ();

		// If time out reload current level 
		if (Timer < 1){
			// The reload fires below 1 rather than 0, so the display never shows 0.0.
			Application.LoadLevel (Application.loadedLevel);
		}


		// push "a" to add test string for testing
		if (Input.GetKeyDown( KeyCode.A)) {
			AddNewToList ("Jordan");
		}

		// update messages
		socket_updatemsg();
	}
	private void SocketMessage(object sender, MessageEventArgs e) {
		if (e != null) {
			switch (e.Message.Event) {
			case "message":
            	handleMsg ((string)e.Message.Json.args [0]);
            	Debug.Log ((string)e.Message.Json.args [0]);
            	break;
			case "showPlayerList":
				showPlayerList((string)e.Message.Json.args[0]);
				Debug.Log((string)e.Message.Json.args[0]);
				break;
			}
		}
	}

    private void showPlayerList(string playerStrs)
    {
        PlayerStates.Instance.ParsePlayerStr(playerStrs);
        foreach (PlayerState state in PlayerStates.Instance.Data.Values)
        {
            Debug.Log(state.ToString());
        }
    }

	private void handleMsg(string msg){
		switch (msg) {
		// Letters A to F map to cannon indices 0 to 5, so the cannons list needs at least six
		// entries.
		case "A" : voteTurret(0);
			break;
		case "B" : voteTurret(1);
			break;
		case "C" : voteTurret(2);
			break;
		case "D" : voteTurret(3);
			break;
		case "E" : voteTurret(4);
			break;
		case "F" : voteTurret(5);
			break;
		// Anything that is not a vote letter is treated as chat and queued.
		default: socket_addmsg(msg);
			break;
		}

	}

	private void voteTurret(int idx){
		cannons [idx].SocketIO_HandleAddPower ();
	}

	void OnDestroy () {
		// close socket.io
		socket.Close ();
	}

	/// <summary>
	/// Socket messages are only queued here, and the Text is changed later from Update through
	/// socket_updatemsg.
	/// </summary>
	private void socket_addmsg(string i_msg) {
		// Messages arrive on the socket's thread, so the queue is locked while Update drains it.
		lock (temp_msgs) temp_msgs.Add (i_msg);
	}

	private void socket_updatemsg() {
		
		if (temp_msgs.Count == 0) {
			return;
		}

		
		// Drains the queue in arrival order. Each entry is prepended, so the last one ends up on
		// top.
		lock (temp_msgs) {
			foreach (string temp in temp_msgs) {
				AddNewToList(temp);
			}
			temp_msgs.Clear ();
		}
	}
}
