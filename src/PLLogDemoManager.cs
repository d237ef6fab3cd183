/*
 * Draws two test buttons. One initializes logging through PLLogManager with test identifiers, a
 * batch size of 10 and a server URL, and the other logs a touch-up event through
 * PLLogManager.logEvent.
 */
using UnityEngine;

public class PLLogDemoManager : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnGUI () {
		if (GUI.Button (new Rect (0, 0, 100, 100), "initWithUserInfo")) {
			PLLogManager.instance.initWithUserInfo("test appID",
				"test appVer",
				"test devID",
				"test userID",
				10,
				"http://log-dev.example:14180/pixel");
		}

		if (GUI.Button (new Rect (100, 0, 100, 100), "Pixel Log")) {
			PLLogManager.instance.logEvent("log event", PLLog.TouchEventType.TouchEventTypeTouchUp ,"test category", "test label");
		}
	}
}
