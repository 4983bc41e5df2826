/*
 * Keeps one lazily created shared table of player states keyed by ID, rebuilt from comma-separated
 * ID, name, score triples.
 */
using System.Collections.Generic;

public class PlayerStates  {
    private static PlayerStates instance;

    private Dictionary<string,PlayerState> data = new Dictionary<string,PlayerState>();

    public PlayerStates() {

    }

    public static PlayerStates Instance {
        get {
            if (instance == null) {
                instance = new PlayerStates();
            }

            return instance;
        }
    }

    public Dictionary<string, PlayerState> Data {
        get {
            return data;
        }
    }

    public void ParsePlayerStr(string str) {
		data.Clear();
		
		string[] arr = str.Split(',');
			
		// A trailing partial triple is skipped, so "a,Bo,5,x" yields one entry; a repeated ID
		// makes Add throw.
		for (int i=0; i+2<arr.Length; i+=3) {
			PlayerState state = new PlayerState();
			
			state.ID    = arr[i];
			state.Name  = arr[i+1];
			state.Score = int.Parse(arr[i+2]);
			
			data.Add(state.ID, state);
		}
    }

}
