using UnityEngine;

public class FrameRateScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		// Applied once at start. Later changes to numFrameRate have no effect.
		Application.targetFrameRate = numFrameRate;

	}

	// Update is called once per frame
	void Update () {
		
	}

	public int numFrameRate = 30;

}
