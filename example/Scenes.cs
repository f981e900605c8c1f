/*
 * Builds each scene by creating GameObjects, which enter Engine.scene as they are made, then
 * adding components and wiring fields; only Intro, Scene01 and Scene02 build anything. Scene01
 * also makes one prefab per spawnable tag, takes it out of the scene and records it in prefabs,
 * which Game copies when a command needs an object of that tag. Fill runs after the explicit
 * wiring of each script, so it only fills fields still left null.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes, built in code as the engine would load them. Art, sounds and screen elements that
/// no other part joins are blank placeholders named after their field.
/// </summary>
public static class Scenes {
	public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject> ();

	public static void Build (string name) {
		prefabs.Clear ();
		if (name == "Intro")
			Obj ("intro").AddComponent<JoyIntroManager> ();
		if (name == "Scene01")
			Scene01 ();
		if (name == "Scene02") {
			Obj ("credits").AddComponent<CreditsMove> ().creditsSpeed = 4;
			Obj ("UI").AddComponent<GameUiController> ();
		}
	}

	static void Scene01 () {
		var ui = Obj ("UI").AddComponent<GameUiController> ();
		ui.map = Obj ("map");
		ui.map.AddComponent<Renderer> ();
		ui.map.AddComponent<OffsetScroll> ();
		// The spawners are children of this inactive object, so Engine.Step gives them no Awake,
		// Start or Update until something activates it.
		ui.generator = Obj ("generator", null, false);
		ui.achievementBts = Obj ("achievementBts", null, false);
		ui.achieveAnin = ui.achievementBts.AddComponent<Animator> ();
		ui.pnlInGame = Obj ("pnlInGame", null, false);
		ui.pnlGameOver = Obj ("pnlGameOver", null, false);
		Fill (ui);

		RandomTimeSpawner spawner = null;
		foreach (var tag in new[] { "Cheese", "Hole", "Valve", "CheeseChili" }) {
			var prefab = Obj (tag);
			prefab.tag = tag;
			prefab.AddComponent<Collider> ().isTrigger = true;
			prefab.AddComponent<ObjMovement> ().upMove = 4;
			if (tag == "Hole") {
				// The children are part of the prefab, so Instantiate copies them and points the
				// copy's HoleCheesed.queijoFilho at the copy's own child.
				prefab.AddComponent<HoleCheesed> ().queijoFilho = Obj ("queijoFilho", prefab);
				var drip = Obj ("drip", prefab);
				drip.AddComponent<AudioSource> ();
				drip.AddComponent<ParticleSystem> ();
			}
			// Engine.Prefab takes the object and its children out of Engine.scene, so they get no
			// frames and no tag lookups; the spawner below holds the same object.
			prefabs [tag] = Engine.Prefab (prefab);
			spawner = Obj ("spawner" + tag, ui.generator).AddComponent<RandomTimeSpawner> ();
			spawner.spawnObject = prefab;
			spawner.minTime = 2;
			spawner.maxTime = 5;
		}

		var pivot = Obj ("pivot");
		var move = pivot.AddComponent<RotationMove> ();
		move.music = pivot.AddComponent<AudioSource> ();
		move.turorial = Obj ("turorial", null, false);
		var rat = Obj ("rat", pivot);
		rat.tag = "RatPlayer";
		rat.transform.localPosition = new Vector3 (0, 0, -3);
		rat.AddComponent<Collider> ().isTrigger = true;
		var player = rat.AddComponent<PlayerCollision> ();
		player.playerAudio = rat.AddComponent<AudioSource> ();
		move.playerC = rat.AddComponent<Animator> ();
		Fill (move);

		var tank = Obj ("waterTank");
		tank.AddComponent<Collider> ().isTrigger = true;
		tank.AddComponent<AudioSource> ();
		var water = tank.AddComponent<WaterMeter> ();
		water.waterPlayer = rat;
		water.waterLoose = Obj ("waterLoose", null, false);
		Fill (water);

		player.waterCountDown = tank;
		player.canGameO = ui.gameObject;
		// The last spawner made is the chili one.
		player.generatorChili = spawner.gameObject;
		player.fireBall = Obj ("fireBall", null, false);
		player.fireBall.AddComponent<Renderer> ();
		player.fireBall.AddComponent<FireBallOffsetScroll> ().fBdSpeed = 1;
		player.shieldMsh = Obj ("shieldMsh", null, false);
		player.shieldMsh.AddComponent<Renderer> ();
		player.shieldMsh.AddComponent<ShieldOffSetScroll> ().shieldSpeed = 1;
		player.particleBlood = Particles ("particleBlood");
		player.particleWater = Particles ("particleWater");
		player.particleCheese = Particles ("particleCheese");
		player.valveToThrow = Obj ("valveToThrow");
		player.valveToThrow.AddComponent<ValveThrowController> ().valveFwSpeed = 10;
		// Also taken out of the scene, while player.valveToThrow still refers to it.
		Engine.Prefab (player.valveToThrow);
		player.brokenScreen = Obj ("brokenScreen", null, false);
		player.pointToScore = Obj ("pointToScore", null, false);
		player.pointToScoreCheese = Obj ("pointToScoreCheese", null, false);
		player.scoreMult = 10;
		Fill (player);

		var popup = Obj ("achievementPopup");
		var achievements = popup.AddComponent<AchievementController> ();
		popup.AddComponent<Animation> ();
		achievements.achieve2 = Obj ("achieve2");
		achievements.achieve2Anim = achievements.achieve2.AddComponent<Animation> ();
		Fill (achievements);
	}

	/// <summary>
	/// The object is in Engine.scene from its constructor on, whatever active says.
	/// </summary>
	static GameObject Obj (string name, GameObject parent = null, bool active = true) {
		var obj = new GameObject (name);
		obj.SetActive (active);
		if (parent != null)
			obj.transform.parent = parent.transform;
		return obj;
	}

	static GameObject Particles (string name) {
		var obj = Obj (name);
		obj.AddComponent<ParticleSystem> ();
		return obj;
	}

	/// <summary>
	/// Gives each public field left empty a blank placeholder named after it; an object gets an
	/// Image, as a screen element.
	/// </summary>
	static void Fill (Component script) {
		foreach (var field in script.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public)) {
			// Fields already set are kept, and so is any value-type field, which is never null.
			if (field.GetValue (script) != null)
				continue;
			// Each Sprite or AudioClip is a distinct object named after its field, so two such
			// fields never share a value.
			if (field.FieldType == typeof(Sprite) || field.FieldType == typeof(AudioClip)) {
				var art = (Object)System.Activator.CreateInstance (field.FieldType);
				art.name = field.Name;
				field.SetValue (script, art);
			} else if (field.FieldType == typeof(GameObject)) {
				var obj = Obj (field.Name);
				obj.AddComponent<Image> ();
				field.SetValue (script, obj);
			} else if (typeof(Component).IsAssignableFrom (field.FieldType)) {
				field.SetValue (script, Obj (field.Name).AddComponent (field.FieldType));
			}
		}
	}
}
