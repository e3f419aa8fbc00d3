// Plays the game through the example's scenes and the player's commands: one test a job of the game,
// then the rules the jobs rest on. The engine is shared, so the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests
{
	/// <summary>
	/// Works out to 0.9 (230400 / 256000); the layout tests expect positions and scales multiplied
	/// by it, e.g. the sound button at x = -1.2 × 0.9 = -1.08.
	/// </summary>
	const float ratio = 480f * 480 / (320f * 800);

	// The game as first opened: no saved sound or best, and a new ShowAdmob.
	static void Open (string sound = "")
	{
		// Both keys are written before Host.Open, so each test starts from the same prefs whatever
		// an earlier test saved.
		PlayerPrefs.SetString ("soundEnabled", sound);
		PlayerPrefs.SetInt ("best", 0);
		// These flags are what the tests read back, so they are cleared before each test.
		Application.quit = AudioListener.pause = Input.mouse = false;
		// The check lets the first test run, when no instance exists yet.
		if (ShowAdmob.Instance)
			Object.Destroy (ShowAdmob.Instance.gameObject);
		Host.Open ();
	}

	static string Play (params string[] commands)
	{
		// Each call swaps in a fresh writer, so the string returned holds only what these commands
		// printed.
		StringWriter output = new StringWriter ();
		Console.SetOut (output);
		foreach (string command in commands)
			Host.Run (command);
		return output.ToString ();
	}

	static Animator Anim (string name) { return GameObject.Find (name).GetComponent<Animator> (); }
	static string Text (string name) { return GameObject.Find (name).GetComponent<TextMesh> ().text; }
	static Manager Game { get { return Manager.Instance (); } }
	static GameObject[] Piece { get { return (GameObject[])Get ("curObjects"); } }
	static GameObject[,] Grid { get { return (GameObject[,])Get ("gridObjects"); } }
	/// <summary>
	/// The highest block of the falling piece; a one-row fall lowers it by 0.36.
	/// </summary>
	static float Top { get { return Piece.Max (g => g.transform.position.y); } }
	/// <summary>
	/// Rows are 0.36 apart: row 20 gives 0.4 + 9 × 0.36 + 0.18 = 3.82, and row 1 gives -3.02.
	/// </summary>
	static float RowY (int i) { return 0.4f + (i - 11) * 0.36f + 0.18f; }

	// Manager's own fields, to arrange a board that random pieces would not give.
	static FieldInfo Field (string name) { return typeof (Manager).GetField (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic); }
	/// <summary>
	/// On a renamed field, Field returns null and these calls throw, so the test fails at the
	/// lookup.
	/// </summary>
	static object Get (string name) { return Field (name).GetValue (Game); }
	static void Set (string name, object value) { Field (name).SetValue (Game, value); }

	static void Block (int i, int j)
	{
		// Grid returns the Manager's own array, so this write places a block on the live board;
		// only the slot matters, not the spawn position.
		Grid [i, j] = PoolManager.Pools ["squarePool"].Spawn (Game.items [0].transform, Vector3.zero, Quaternion.identity).gameObject;
	}

	// A vertical bar in column 6, rows 20 to 17.
	static void StartWithBar ()
	{
		Open ();
		Play ("tap start");
		// Set after the start tap has spawned a piece, so the current piece is replaced by the
		// bar.
		Game.curObjectId = 1;
	}

	[Fact]
	public void MenuStartSavesThenRestoresSound ()
	{
		Open ();
		// With no saved choice, music plays and "true" is saved; a saved "false" keeps it silent.
		Assert.Contains ("music music playing", Play ("wait 0.1"));
		Assert.Equal ("true", PlayerPrefs.GetString ("soundEnabled"));
		Open ("false");
		Assert.DoesNotContain ("music", Play ("wait 0.1"));
		Assert.False (Anim ("sound").GetBool ("soundEnabled"));
	}

	[Fact]
	public void MenuSoundToggles ()
	{
		Open ();
		Assert.Contains ("music music paused", Play ("tap sound"));
		Assert.False (Anim ("sound").GetBool ("soundEnabled"));
		Assert.Equal ("false", PlayerPrefs.GetString ("soundEnabled"));
		Assert.Contains ("music music playing", Play ("tap sound"));
		Assert.Equal ("true", PlayerPrefs.GetString ("soundEnabled"));
	}

	[Fact]
	public void MenuButtons ()
	{
		Open ();
		Assert.Contains ("rate me", Play ("tap rate"));
		Play ("tap exit");
		Assert.True (Application.quit);
		// Reset between the two checks, so the second one proves that escape quits on its own.
		Application.quit = false;
		Play ("escape");
		Assert.True (Application.quit);
		Play ("tap start");
		Assert.NotNull (GameObject.Find ("GameScreen"));
	}

	[Fact]
	public void MenuCloudsAndBubbles ()
	{
		Open ();
		Transform bubble = GameObject.Find ("bubble1").transform;
		// Half a second in, the bubble has begun to shrink and no cloud exists yet; by 1.1 s there
		// are two.
		Play ("wait 0.5");
		Assert.True (bubble.localScale.x < 0.995f);
		Assert.Empty (Object.FindObjectsOfType (typeof (MoveClound)));
		Play ("wait 0.6");
		Object[] clouds = Object.FindObjectsOfType (typeof (MoveClound));
		Assert.Equal (2, clouds.Length);
		Transform cloud = ((MoveClound)clouds [0]).transform;
		float x = cloud.position.x;
		bool grew = false;
		// Waits up to 40 × 0.1 s = 4 s for the bubble to grow back, stopping as soon as it does.
		for (int i = 0; i < 40 && !grew; i++) {
			Play ("wait 0.1");
			grew = bubble.localScale.x > 0.995f;
		}
		Assert.True (grew);
		Play ("wait 5");
		Assert.True (cloud.position.x > x + 2);
		Play ("wait 15");
		// Unity's == treats a destroyed object as null, so this shows the cloud was destroyed
		// after drifting.
		Assert.True (cloud == null);
	}

	[Fact]
	public void LayoutFollowsTheScreen ()
	{
		Open ();
		Play ("wait 0.1");
		Transform sound = GameObject.Find ("sound").transform;
		Assert.Equal (-1.2f * ratio, sound.position.x, 3);
		Assert.Equal (ratio, sound.localScale.x, 3);
		Assert.Equal (ratio, sound.localScale.y, 3);
		Transform background = GameObject.Find ("background").transform;
		// The background is 6 × 10 and is not multiplied by the ratio.
		Assert.Equal (6, background.localScale.x, 3);
		Assert.Equal (10, background.localScale.y, 3);
		Play ("tap start", "wait 0.1");
		Assert.Equal ("button", GameObject.Find ("score").renderer.sortingLayerName);
		Assert.Equal (0.36f * ratio, Piece [0].transform.localScale.x, 3);
	}

	[Fact]
	public void GameStartsWithAPieceAndANext ()
	{
		Open ();
		PlayerPrefs.SetInt ("best", 7);
		Play ("tap start");
		Assert.Equal ("0", Text ("score"));
		Assert.Equal ("7", Text ("best"));
		// A new piece tops out at row 20 (y 3.82) and one second later is a row lower (3.46).
		Assert.Equal (RowY (20), Top, 3);
		Transform group = GameObject.Find ("GroupBricks").transform;
		foreach (GameObject next in (GameObject[])Get ("nextTetris")) {
			Assert.Same (group, next.transform.parent);
			// Previews are drawn at 0.7 of a board block: 0.7 × 0.36 = 0.252.
			Assert.Equal (0.7f * 0.36f, next.transform.lossyScale.y, 3);
		}
		Play ("wait 1");
		Assert.Equal (RowY (19), Top, 3);
	}

	[Fact]
	public void MovesTurnsAndSoftDrop ()
	{
		StartWithBar ();
		Play ("tap left");
		// The bar starts in column 6: one left gives 5, and two rights give 7.
		Assert.Equal (5, Get ("curJ"));
		Play ("tap right", "tap right");
		Assert.Equal (7, Get ("curJ"));
		Play ("tap circle");
		Assert.Equal (2, Game.curObjectId);
		Play ("hold down", "wait 1");
		// Held down for a second, the bar lands in column 7, rows 1 to 4, and a new piece starts
		// at row 20.
		Assert.NotNull (Grid [1, 7]);
		Assert.Equal (20, Get ("curI"));
		// After release a single tap moves one row.
		Play ("release", "tap down");
		Assert.Equal (19, Get ("curI"));
	}

	[Fact]
	public void FullRowsClearScoreAndComeDown ()
	{
		StartWithBar ();
		// Rows 1 and 2 are full except column 6, which the bar fills; the block at row 3 tests
		// that rows above come down.
		for (int j = 1; j <= 10; j++) {
			if (j != 6) {
				Block (1, j);
				Block (2, j);
			}
		}
		Block (3, 1);
		GameObject above = Grid [3, 1];
		string output = Play ("hold down", "wait 1", "release");
		Assert.Contains ("sound clear", output);
		Assert.Equal ("4", Text ("score"));
		Assert.Equal ("+4", Text ("bonus(Clone)"));
		// Two rows cleared, so the block from row 3 drops to row 1, and the bar's leftover cells
		// in rows 3 and 4 drop to rows 1 and 2.
		Assert.Same (above, Grid [1, 1]);
		Assert.Equal (RowY (1), above.transform.position.y, 3);
		Assert.NotNull (Grid [2, 6]);
		Assert.Null (Grid [3, 6]);
		Assert.Equal (0.9f, Game.speed, 3);
		// The new score of 4 beats the saved best of 0, so it is saved.
		Assert.Equal (4, PlayerPrefs.GetInt ("best"));
		Play ("wait 1");
		Assert.Null (GameObject.Find ("bonus(Clone)"));
	}

	[Fact]
	public void GameOverWhenANewPieceCannotBePlaced ()
	{
		StartWithBar ();
		// A block under the bar's bottom cell stops it at rows 17 to 20, so the next piece has no
		// room.
		Block (16, 6);
		string output = Play ("wait 1.1");
		Assert.Contains ("sound gameOver", output);
		Assert.Contains ("HandleInterstitialOpened", output);
		Assert.All ((GameObject[])Get ("nextTetris"), g => Assert.True (g == null));
		Transform gameOver = GameObject.Find ("gameOver(Clone)").transform;
		// The game-over panel starts high and has come down to y 0 by the end of the test.
		Assert.True (gameOver.position.y > 14);
		float[] before = Piece.Select (g => g.transform.position.x + g.transform.position.y).ToArray ();
		Play ("tap left", "tap circle", "hold down", "wait 2", "release");
		Assert.Equal (0, gameOver.position.y, 3);
		// Input after game over leaves every block where it was.
		Assert.Equal (before, Piece.Select (g => g.transform.position.x + g.transform.position.y));
	}

	[Fact]
	public void PauseStopsFallingAndMoves ()
	{
		StartWithBar ();
		string paused = Play ("tap pause_resume");
		Assert.True (Anim ("pause_resume").GetBool ("isPaused"));
		Assert.True (Game.isPaused);
		Assert.Contains ("sound pause", paused);
		Assert.Contains ("HandleInterstitialOpened", paused);
		// Falling, moving, turning and the soft drop are all ignored while paused.
		Play ("wait 2", "tap left", "tap circle", "hold down", "wait 0.5", "release");
		Assert.Equal (20, Get ("curI"));
		Assert.Equal (6, Get ("curJ"));
		Assert.Equal (1, Game.curObjectId);
		Assert.Contains ("sound unpause", Play ("tap pause_resume"));
		Assert.False (Game.isPaused);
		Play ("wait 1");
		Assert.Equal (19, Get ("curI"));
	}

	[Fact]
	public void GameSoundFollowsTheSavedChoice ()
	{
		Open ();
		Play ("tap start");
		// With sound off, a move makes no sound and the listener stays paused.
		Assert.DoesNotContain ("sound move", Play ("tap sound", "tap left"));
		Assert.False (Anim ("sound").GetBool ("soundEnabled"));
		Assert.Equal ("false", PlayerPrefs.GetString ("soundEnabled"));
		Assert.True (AudioListener.pause);
		Assert.Contains ("sound move", Play ("tap sound", "tap left"));
		Assert.True (Anim ("sound").GetBool ("soundEnabled"));
	}

	[Fact]
	public void LeaveTheGameThenPlayAgain ()
	{
		Open ();
		// Exit from the game returns to the menu; escape does the same.
		Play ("tap start", "hold down", "wait 1", "release", "tap exit");
		Assert.NotNull (GameObject.Find ("rate"));
		Play ("tap start", "escape", "wait 0.1");
		Assert.NotNull (GameObject.Find ("rate"));
		Assert.Null (GameObject.Find ("GameScreen"));
		Play ("tap start", "tap left", "wait 1");
		Assert.Equal ("0", Text ("score"));
		Assert.Equal (5, Get ("curJ"));
		Assert.Equal (19, Get ("curI"));
		// A second game starts fresh: score 0, a left move gives column 5, and Unity's bool check
		// shows no block of the piece was destroyed.
		Assert.All (Piece, g => Assert.True (g));
	}

	[Fact]
	public void AdsBannerAndInterstitials ()
	{
		Open ();
		string start = Play ("wait 0.1");
		Assert.Contains ("HandleAdLoaded", start);
		Assert.Contains ("banner banner-unit shown at Top", start);
		Play ("tap start", "escape", "wait 0.1");
		// Going back to the menu does not make a second ShowAdmob.
		Assert.Single (Object.FindObjectsOfType (typeof (ShowAdmob)));
		// The stub's LoadAd fails for an empty id, so the next pause finds no ad ready and none
		// opens.
		ShowAdmob.Instance.interUnitID = "";
		ShowAdmob.Instance.RequestInterstitial ();
		string output = Play ("tap start", "tap pause_resume");
		Assert.Contains ("Interstitial is not ready yet.", output);
		Assert.DoesNotContain ("HandleInterstitialOpened", output);
	}

	[Fact]
	public void WallsTheStackAndTurnsStopAPiece ()
	{
		StartWithBar ();
		// Six lefts from column 6 stop at the wall, column 1.
		Play ("tap left", "tap left", "tap left", "tap left", "tap left", "tap left");
		Assert.Equal (1, Get ("curJ"));
		// A block beside the bar's top cell blocks both the right move and the turn.
		Block (20, 2);
		Play ("tap right");
		Assert.Equal (1, Get ("curJ"));
		Play ("tap circle");
		Assert.Equal (1, Game.curObjectId);
		Grid [20, 2] = null;
		for (int i = 0; i < 12; i++)
			Play ("tap right");
		Assert.Equal (10, Get ("curJ"));
	}

	[Fact]
	public void LevelSpeedAndBestFollowTheClearedRows ()
	{
		StartWithBar ();
		PlayerPrefs.SetInt ("best", 100);
		// Four rows already cleared, so this one clear makes five, which sets the speed to 0.8.
		Set ("clearedRows", 4);
		for (int j = 1; j <= 10; j++) {
			if (j != 6)
				Block (1, j);
		}
		Play ("hold down", "wait 1", "release");
		Assert.Equal ("1", Text ("score"));
		Assert.Equal (0.8f, Game.speed, 3);
		// A score of 1 stays below the saved best of 100, so the best is unchanged.
		Assert.Equal ("100", Text ("best"));
		Assert.Equal (100, PlayerPrefs.GetInt ("best"));
	}
}
