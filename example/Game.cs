/*
 * Main feeds each input line to Do. The constructor clears the static engine state, hooks Load in
 * as Engine.build and builds Intro; later scene changes reach Load from Engine.Step. After each
 * command, Do runs one extra frame unless the command was wait. Report then prints only the text
 * keys that differ from the snapshot in seen, and Load empties that snapshot so a new scene is
 * compared with each key's normal value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Does the engine's part: builds the scenes, runs frames at 50 a second, plays a player's commands
/// and says after each what changed for the player.
/// </summary>
public class Game {
	static readonly string[] flags = { "startGame", "deathRat", "aOn", "less" };
	Dictionary<string, string[]> seen = new Dictionary<string, string[]> ();
	/// <summary>
	/// Objects found right after Load keep their own name; any met later get a numbered name from
	/// Label, and Copy tells them apart by the '#'.
	/// </summary>
	Dictionary<GameObject, string> labels = new Dictionary<GameObject, string> ();
	string scene;

	static void Main () {
		var game = new Game ();
		for (string line; (line = Console.ReadLine ()) != null;)
			game.Do (line);
	}

	public Game () {
		Engine.Reset ();
		Engine.build = Load;
		Load ("Intro");
	}

	/// <summary>
	/// When called from Engine.Step, the old scene is already destroyed, so Engine.scene holds only
	/// the new build minus the prefabs that Scenes took out.
	/// </summary>
	void Load (string name) {
		scene = name;
		seen.Clear ();
		labels.Clear ();
		Scenes.Build (name);
		foreach (var obj in Engine.scene)
			labels [obj] = obj.name;
	}

	public void Do (string line) {
		var words = line.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words [0].StartsWith ("#"))
			return;
		Console.WriteLine ("> " + line.Trim ());
		var arg = words.Length > 1 ? words [1] : "";
		float number;
		var numeric = float.TryParse (arg, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		if (words [0] == "wait" && numeric)
			Wait (number);
		else if (words [0] == "tilt" && numeric)
			Input.acceleration = new Vector3 (number, 0, 0);
		else if (words [0] == "tap")
			Tap (arg);
		else if (words [0] == "hit")
			Hit (arg);
		else if (words [0] == "bump" && words.Length > 2)
			Bump (arg, words [2]);
		else
			Console.WriteLine ("unknown command: " + line.Trim ());
		// Commands other than wait, unknown ones included, get one frame so that the Awake, Start
		// and Update calls they trigger run before the report.
		if (words [0] != "wait")
			Wait (0.02f);
		Report ();
	}

	/// <summary>
	/// Runs round(seconds × 50) frames of 0.02 s, each scaled by Time.timeScale inside Engine.Step:
	/// wait 3.1 is 155 frames. Zero or negative seconds run no frame.
	/// </summary>
	void Wait (float seconds) {
		for (int frame = 0; frame < Math.Round (seconds * 50); frame++)
			Engine.Step (0.02f);
	}

	/// <summary>
	/// Takes the first enabled behaviour, in scene then component order, on an object active in the
	/// hierarchy whose type has a public method of that name.
	/// </summary>
	void Tap (string method) {
		var button = Object.FindObjectsOfType<MonoBehaviour> ().FirstOrDefault (b => b.enabled && b.gameObject.activeInHierarchy && b.GetType ().GetMethod (method) != null);
		if (button == null)
			Console.WriteLine ("no button for " + method);
		else
			Engine.Call (button, method, null);
	}

	/// <summary>
	/// As the physics would: the rat and the object touch, enter then exit, and then the water tank
	/// that trails the rat touches it the same way.
	/// </summary>
	void Hit (string tag) {
		var target = Oldest (tag);
		if (target == null)
			return;
		// The rat goes through enter then exit, both ways, before the tank does. Touching is
		// checked before each message, so once a handler hides the target, disables its collider
		// or destroys it (which strips its components), the remaining messages involving it are
		// skipped.
		foreach (var side in new[] { GameObject.FindGameObjectsWithTag ("RatPlayer") [0], Object.FindObjectsOfType<WaterMeter> () [0].gameObject })
			foreach (var message in new[] { "OnTriggerEnter", "OnTriggerExit" })
				foreach (var pair in new[] { new[] { side, target }, new[] { target, side } })
					if (Touching (pair [0]) && Touching (pair [1]))
						pair [0].SendMessage (message, pair [1].collider);
	}

	void Bump (string tag, string otherTag) {
		var one = Oldest (tag);
		var other = Oldest (otherTag);
		if (one != null && other != null) {
			one.SendMessage ("OnCollisionEnter", new Collision { gameObject = other });
			other.SendMessage ("OnCollisionEnter", new Collision { gameObject = one });
		}
	}

	static bool Touching (GameObject obj) {
		return obj.activeInHierarchy && obj.collider != null && obj.collider.enabled;
	}

	/// <summary>
	/// The oldest live object with the tag that can be touched, else a new copy of its prefab, started
	/// by one frame.
	/// </summary>
	GameObject Oldest (string tag) {
		// Engine.scene keeps creation order, so the first touchable match is the oldest still
		// live.
		var live = GameObject.FindGameObjectsWithTag (tag).FirstOrDefault (Touching);
		if (live != null || !Scenes.prefabs.ContainsKey (tag)) {
			if (live == null)
				Console.WriteLine ("nothing tagged " + tag);
			return live;
		}
		var copy = (GameObject)Object.Instantiate (Scenes.prefabs [tag], new Vector3 (0, 0, -3), Quaternion.identity);
		Wait (0.02f);
		return copy;
	}

	void Report () {
		var now = new Dictionary<string, string[]> ();
		Action<string, object, object> put = (key, value, normal) => now [key] = new[] { Text (value), Text (normal) };
		put ("scene", scene, "");
		put ("speed", Time.timeScale, 1f);
		put ("sound", AudioListener.pause ? "paused" : "on", "on");
		put ("screen", Screen.sleepTimeout == SleepTimeout.NeverSleep ? "never sleeps" : "may sleep", "may sleep");
		foreach (var saved in PlayerPrefs.saved)
			put ("saved " + saved.Key, saved.Value, "-");
		foreach (var tag in Scenes.prefabs.Keys)
			put (tag + " live", GameObject.FindGameObjectsWithTag (tag).Count (obj => Copy (obj)), 0);
		foreach (var obj in Engine.scene) {
			var name = Label (obj);
			if (!Copy (obj))
				put (name, obj.activeSelf ? "shown" : "hidden", "shown");
			foreach (var part in obj.GetComponents<Component> ()) {
				switch (part) {
				case Text text:
					put (name + " text", text.text, "");
					break;
				case Image image:
					put (name + " sprite", image.sprite == null ? "" : image.sprite.name, "");
					put (name + " fill", image.fillAmount, 1f);
					put (name + " color", image.color.r < 1 ? "grey" : "white", "white");
					put (name + " image", image.enabled ? "on" : "off", "on");
					break;
				case Animator animator:
					foreach (var flag in flags)
						put (name + " " + flag, animator.GetBool (flag), false);
					break;
				case Animation animation:
					put (name + " animation", animation.isPlaying ? "played" : "", "");
					break;
				case AudioSource audio:
					put (name + " clip", audio.clip == null ? "" : audio.clip.name + (audio.isPlaying ? " playing" : ""), "");
					put (name + " pitch", audio.pitch, 1f);
					put (name + " mute", audio.mute, false);
					break;
				case ParticleSystem particles:
					put (name + " particles", particles.isPlaying ? "played" : "", "");
					put (name + " emission", particles.enableEmission ? "on" : "off", "on");
					break;
				case Renderer renderer:
					put (name + " offset", renderer.material.mainTextureOffset, new Vector2 ());
					break;
				case Collider collider:
					put (name + " collider", collider.enabled ? "on" : "off", "on");
					break;
				case RotationMove move:
					var ahead = obj.transform.rotation * new Vector3 (0, 0, 1);
					put (name + " heading", (float)(Math.Atan2 (ahead.x, ahead.z) * 180 / Math.PI), 0f);
					break;
				case ObjMovement _:
				case ValveThrowController _:
				case CreditsMove _:
					put (name + " at", obj.transform.position, "gone");
					break;
				}
			}
		}
		foreach (var key in now.Keys.Union (seen.Keys)) {
			var before = seen.ContainsKey (key) ? seen [key] [0] : now [key] [1];
			// A key that vanished prints "gone" only if its normal was "gone", as for the position
			// keys; others keep their old value and print nothing. Example: a destroyed copy
			// labelled Cheese(Clone)#40 prints "Cheese(Clone)#40 at: gone".
			var after = now.ContainsKey (key) ? now [key] [0] : seen [key] [1] == "gone" ? "gone" : before;
			if (after != before)
				Console.WriteLine (key + ": " + after);
		}
		seen = now;
	}

	string Label (GameObject obj) {
		string label;
		if (!labels.TryGetValue (obj, out label))
			labels [obj] = label = obj.name + "#" + labels.Count;
		return label;
	}

	bool Copy (GameObject obj) {
		return Label (obj).Contains ('#');
	}

	static string Text (object value) {
		if (value is float)
			return ((float)value + 0f).ToString ("0.##", CultureInfo.InvariantCulture);
		if (value is Vector2)
			return "(" + Text (((Vector2)value).x) + ", " + Text (((Vector2)value).y) + ")";
		if (value is Vector3)
			return "(" + Text (((Vector3)value).x) + ", " + Text (((Vector3)value).y) + ", " + Text (((Vector3)value).z) + ")";
		return Convert.ToString (value, CultureInfo.InvariantCulture);
	}
}
