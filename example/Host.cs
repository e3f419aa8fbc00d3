// The host's part, Unity's in the game: it builds the scenes MainScreen and GameScreen in place of the scene
// files (blank placeholder art), runs the frames and reads the player's taps as typed commands, one a line.
// No game behaviour is here: all of it stays in the scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Host
{
	/// <summary>
	/// One frame of game time, 30 frames to the second, so "wait 1" runs Math.Round (1 / step) = 30
	/// frames.
	/// </summary>
	public const float step = 1 / 30f;

	public static void Main ()
	{
		// The menu is built before the first line is read, so a first "tap start" can already find
		// the menu's objects.
		Open ();
		string line;
		// quit is tested before reading, so no line is read once a script has called
		// Application.Quit; the end of input also ends the run.
		while (!Application.quit && (line = Console.ReadLine ()) != null)
			Run (line);
	}

	// A portrait phone screen, then the menu. The sound button's controller starts with soundEnabled on.
	public static void Open ()
	{
		Screen.width = 480;
		Screen.height = 800;
		Application.levels ["MainScreen"] = MainScreen;
		Application.levels ["GameScreen"] = GameScreen;
		Application.LoadLevel ("MainScreen");
		// LoadLevel only names the scene, and Frame builds it at the end of this zero-length
		// frame. Its behaviours get Awake as they are added but Start only on the next frame that
		// runs.
		Application.Frame (0);
	}

	public static void Run (string line)
	{
		// Words are split on single spaces, so a doubled space gives an empty name; an empty line
		// reaches default as an unknown command.
		string[] words = line.Trim ().Split (' ');
		string name = words.Length > 1 ? words [1] : "";
		float seconds;
		switch (words [0]) {
		case "tap":
			// Two frames: the first sees the button go down (GetMouseButtonDown), the second,
			// after the release, sees GetButtonUp. If the name is not found, no frame runs.
			if (Press (name)) {
				Application.Frame (step);
				Input.mouse = false;
				Application.Frame (step);
			}
			break;
		case "hold":
			// The pointer stays down after this frame, so GetButton keeps reporting it through
			// later waits until a release.
			if (Press (name))
				Application.Frame (step);
			break;
		case "release":
			Input.mouse = false;
			Application.Frame (step);
			break;
		case "escape":
			// The key lasts one frame, since Input.EndFrame clears it.
			Input.key = KeyCode.Escape;
			Application.Frame (step);
			break;
		// A number that does not parse falls to default. Example: 0.5 s gives Math.Round (15) = 15
		// frames, while 0.01 s rounds to 0 frames and runs none.
		case "wait" when float.TryParse (name, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds):
			for (int i = (int)Math.Round (seconds / step); i > 0 && !Application.quit; i--)
				Application.Frame (step);
			break;
		case "show":
			Show ();
			break;
		default:
			Console.WriteLine ("unknown command: " + line);
			break;
		}
	}

	static bool Press (string name)
	{
		// Only active objects in the scene are found, never templates made with prefab set; with a
		// shared name the first in scene order wins.
		GameObject target = GameObject.Find (name);
		if (target == null) {
			Console.WriteLine ("no object named " + name);
			return false;
		}
		// The object's centre in screen pixels, so scripts that cast from mousePosition hit it.
		// With the camera at (0, 0, -10), size 5 and a 480 x 800 screen, the half width is 3, and
		// start at (0, 1) maps to (240, 480).
		Input.mousePosition = Camera.main.WorldToScreenPoint (target.transform.position);
		Input.mouse = true;
		return true;
	}

	static void Show ()
	{
		// Each enabled renderer of an active scene object gives one line, in scene order, with its
		// text and animator bools appended where present.
		foreach (Renderer renderer in Object.FindObjectsOfType (typeof (Renderer))) {
			if (!renderer.enabled)
				continue;
			Vector3 p = renderer.transform.position;
			string line = string.Format (CultureInfo.InvariantCulture, "{0} ({1:0.00}, {2:0.00})", renderer.gameObject.name, p.x, p.y);
			TextMesh text = renderer.GetComponent<TextMesh> ();
			if (text != null)
				line += " \"" + text.text + "\"";
			Animator animator = renderer.GetComponent<Animator> ();
			if (animator != null) {
				foreach (KeyValuePair<string, bool> b in animator.bools)
					line += " " + b.Key + "=" + b.Value;
			}
			Console.WriteLine (line);
		}
	}

	static void MainScreen ()
	{
		MainCamera ();
		GameObject menu = new GameObject ("menu");
		menu.AddComponent<AudioSource> ().clip = Clip ("music");
		// The clouds are templates outside the scene, handed to StartGame rather than shown.
		menu.AddComponent<StartGame> ().clounds = new GameObject[] { Cloud ("cloud1"), Cloud ("cloud2") };
		Placeholder ("background", 0, 0).AddComponent<scaleBackgroundShop> ();
		Button ("start", 0, 1);
		Button ("sound", -1.2f, -0.5f).AddComponent<Animator> ().SetBool ("soundEnabled", true);
		Button ("exit", 1.2f, -0.5f);
		Button ("rate", 0, -2);
		Placeholder ("bubble1", -2, -4).AddComponent<Bubble> ();
		Placeholder ("bubble2", 2, 3.5f).AddComponent<Bubble> ();
		// Both ids are non-empty, so the stub's ads load rather than fail.
		ShowAdmob admob = new GameObject ("admob").AddComponent<ShowAdmob> ();
		admob.adUnitID = "banner-unit";
		admob.interUnitID = "interstitial-unit";
	}

	// The board's 10 x 20 cells lie around background_table, the next piece at box_brick.
	static void GameScreen ()
	{
		// Each scene makes its own camera, because loading a scene destroys every object not kept.
		MainCamera ();
		new GameObject ("squarePool").AddComponent<SpawnPool> ();
		Placeholder ("background_table", -0.6f, 0.4f);
		Placeholder ("box_brick", 2.1f, 3.6f);
		new GameObject ("GroupBricks").transform.position = new Vector3 (2.1f, 3.6f, 0);
		Button ("left", -2.4f, -4.3f);
		Button ("right", -1.2f, -4.3f);
		Button ("down", 0, -4.3f);
		Button ("circle", 1.2f, -4.3f);
		Button ("pause_resume", 2.4f, 1).AddComponent<Animator> ();
		// No soundEnabled entry is set here, so GetBool reads false until a script sets it;
		// Control receives this animator at the end.
		Animator sound = Button ("sound", 2.4f, -0.2f).AddComponent<Animator> ();
		Button ("exit", 2.4f, -1.4f);
		GameObject screen = new GameObject ("GameScreen");
		// Manager is added before its fields are filled, so any Awake it has sees them unset,
		// while Start, on a later frame, sees them all.
		Manager manager = screen.AddComponent<Manager> ();
		manager.lblScore = Text ("score", 2.1f, 2.4f, false);
		manager.lblBest = Text ("best", 2.1f, 1.8f, false);
		manager.textBonus = Text ("bonus", 0, 0, true);
		manager.textBonus.gameObject.AddComponent<BonusMove> ();
		manager.gameOverClip = Clip ("gameOver");
		manager.rotageClip = Clip ("rotate");
		manager.moveClip = Clip ("move");
		manager.levelUpClip = Clip ("levelUp");
		manager.pauseClip = Clip ("pause");
		manager.unPauseClip = Clip ("unpause");
		manager.clearClip = Clip ("clear");
		manager.lockClip = Clip ("lock");
		// Seven templates, square1 to square7 at indices 0 to 6, kept outside the scene and scaled
		// to 0.36.
		manager.items = new GameObject[7];
		for (int i = 0; i < 7; i++) {
			manager.items [i] = Placeholder ("square" + (i + 1), 0, 0, true);
			manager.items [i].transform.localScale = new Vector3 (0.36f, 0.36f, 1);
			manager.items [i].AddComponent<ScalePrefab> ();
		}
		// Ten values rising by 5 from 0.
		manager.levelValues = new int[] { 0, 5, 10, 15, 20, 25, 30, 35, 40, 45 };
		manager.gameOver = Placeholder ("gameOver", 0, 0, true);
		manager.speed = 1;
		manager.isEndGame = false;
		screen.AddComponent<Control> ().soundAnim = sound;
	}

	static void MainCamera ()
	{
		// At z = -10 the camera sits in front of objects at z = 0; WorldToScreenPoint and
		// ScreenPointToRay both measure from this position.
		new GameObject ("Main Camera").AddComponent<Camera> ().transform.position = new Vector3 (0, 0, -10);
	}

	static GameObject Placeholder (string name, float x, float y, bool prefab = false)
	{
		// With prefab set the object stays outside the scene, so Find, Show and the frames skip
		// it.
		GameObject placeholder = new GameObject (name, prefab);
		placeholder.transform.position = new Vector3 (x, y, 0);
		placeholder.AddComponent<SpriteRenderer> ().sprite = new Sprite { bounds = new Bounds { size = new Vector3 (1, 1, 0) } };
		return placeholder;
	}

	static GameObject Button (string name, float x, float y)
	{
		GameObject button = Placeholder (name, x, y);
		// The BoxCollider keeps size one, so a tap hits within half a unit of the centre, scaled
		// with the object.
		button.tag = "button";
		button.AddComponent<BoxCollider> ();
		button.AddComponent<Scale> ();
		return button;
	}

	static GameObject Cloud (string name)
	{
		GameObject cloud = Placeholder (name, 0, 0, true);
		cloud.AddComponent<MoveClound> ().speed = 0.4f;
		return cloud;
	}

	static TextMesh Text (string name, float x, float y, bool prefab)
	{
		GameObject text = new GameObject (name, prefab);
		text.transform.position = new Vector3 (x, y, 0);
		// The bare Renderer lets Show list the text, which has no sprite.
		text.AddComponent<Renderer> ();
		text.AddComponent<SortingTextMesh> ();
		return text.AddComponent<TextMesh> ();
	}

	static AudioClip Clip (string name)
	{
		// Only the name is kept, and the audio stub prints it.
		return new AudioClip { name = name };
	}
}
