// Stand-in for the Joysticket SDK, which no registry serves: no service is reached. Events are
// written as lines, and the sign-in view signs the player in at once.
using System;

public class JoysticketSDK {
	public static JoysticketSDK Instance = new JoysticketSDK ();
	bool logged;

	public void SetCredentials (string apiKey, string apiSecret) {
	}

	public void Initialize () {
	}

	public void TrackEvent (string eventName) {
		Console.WriteLine ("Joysticket event " + eventName);
	}

	public void ShowViewLogin () {
		logged = true;
	}

	public bool isLogged () {
		return logged;
	}
}
