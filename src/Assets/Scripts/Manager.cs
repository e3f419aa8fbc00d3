/*
 * Runs a falling-block game on a 22 by 12 grid of GameObject references. Border cells hold one
 * shared wall object, so any non-null cell counts as blocked. A piece is a shape id from 1 to 19
 * whose four cells are offsets in a 4 by 4 box, placed from the anchor (curI, curJ), and
 * GetPosition turns cells into world positions. goDown runs on a repeating timer and from Control,
 * and when the piece cannot fall it locks it, clears full rows, scores and spawns the next piece.
 * goLeft, goRight and goCircle change the anchor or shape and undo blocked moves.
 */
using UnityEngine;

public class Manager : MonoBehaviour
{
	
	public TextMesh lblScore;
	public TextMesh lblBest;
	public TextMesh textBonus;
	public AudioClip gameOverClip;
	public AudioClip rotageClip;
	public AudioClip moveClip;
	public AudioClip levelUpClip;
	public AudioClip pauseClip;
	public AudioClip unPauseClip;
	public AudioClip clearClip;
	public AudioClip lockClip;
	public GameObject[] items;
	/// <summary>
	/// Ascending totals of cleared rows; countLevel picks the bracket the current total falls in.
	/// </summary>
	public int[] levelValues;
	public GameObject gameOver;
	public const float unitW = 36f;
	public const float unitH = 36f;
	public const float numW = 12f;
	public const float numH = 22f;
	public const float pixelPerUnit = 100f;
	public const int initI = 20;
	public const int initJ = 6;
	public const int nextI = 11;
	public const int nextJ = 13;
	private int curPrefabId;
	private int nextObjectId = -1;
	/// <summary>
	/// Row i grows upward and column j to the right; rows 0 and 21 and columns 0 and 11 are walls,
	/// leaving a 20 by 10 play area.
	/// </summary>
	private GameObject[,] gridObjects = new GameObject[22, 12];
	/// <summary>
	/// The falling piece's four blocks, in the same order as the offsets from
	/// GetTetrisValue(curObjectId).
	/// </summary>
	private GameObject[] curObjects = new GameObject[4];
	public int curObjectId;
	public float speed;
	/// <summary>
	/// Anchor cell; offset n puts a block at row curI - n/4 and column curJ + n%4.
	/// </summary>
	private int curI;
	private int curJ;
	private static Manager instance;
	private int score;
	private int level;
	private float ratio;
	public bool isPaused;
	/// <summary>
	/// Starts true; while true, goDown returns at once and Control ignores move, rotate and sound
	/// presses.
	/// </summary>
	public bool isEndGame = true;
	/// <summary>
	/// Set when a piece locks, so held-button dropping in Control stops until release over the down
	/// button.
	/// </summary>
	public bool isEndDown;
	private GameObject[] nextTetris = new GameObject[4];
	private GameObject groupBricks;
	private GameObject _text;
	private int clearedRows;
	
	private Manager ()
	{
	}
	// Use this for initialization
	void Start ()
	{
		showScore ();
		showBest ();
		// Screen ratio against a 320 by 480 layout; for example 720 by 1280 gives 480*720 /
		// (320*1280) = 0.84375, used to scale horizontal positions.
		ratio = (float)(480 * Screen.width) / (float)(320 * Screen.height);
		StartNewItem ();
		// goDown cancels and restarts this timer on each call.
		InvokeRepeating ("goDown", speed, speed);
		initValue ();
	}

	public static Manager Instance ()
	{
		if (instance == null) {
			instance = GameObject.Find ("GameScreen").GetComponent<Manager> ();
		}
		return instance;
	}

	public void StartNewItem ()
	{
		groupBricks = GameObject.Find ("GroupBricks");
		curI = Manager.initI;
		curJ = Manager.initJ;
		groupBricks.transform.localScale = Vector3.one;
		if (nextObjectId == -1) {
			// Unity's integer Random.Range excludes the upper bound, so ids run from 1 to 19,
			// matching the shape tables.
			curObjectId = Random.Range (1, 20);
			nextObjectId = Random.Range (1, 20);
		} else {
			curObjectId = nextObjectId;
			nextObjectId = Random.Range (1, 20);
		}
		
		int[] nextValue = GetTetrisValue (nextObjectId);
		int[] curValue = GetTetrisValue (curObjectId);

		int minIM = 1000;
		int maxIM = 0;
		int minJM = 1000;
		int maxJM = 0;

		for (int i = 0; i < 4; i++) {
			int index = curValue [i];
			int indexN = nextValue [i];
			
			// Example: id 3 has offsets {0, 1, 2, 6}, so from anchor (20, 6) the blocks land at
			// (20, 6), (20, 7), (20, 8) and (19, 8).
			int x = curI - index / 4;
			int y = curJ + index % 4;
			
			int xN = Manager.nextI - indexN / 4;
			int yN = Manager.nextJ + indexN % 4;
			
			if(xN < minIM){
				minIM = xN;
			}
			
			if(xN > maxIM){
				maxIM = xN;
			}
			
			if(yN < minJM){
				minJM = yN;
			}
			
			if(yN > maxJM){
				maxJM = yN;
			}
			
			curObjects [i] = PoolManager.Pools ["squarePool"].Spawn (items [GetCurPrefabId (curObjectId)].transform, GetPosition (x, y), Quaternion.identity).gameObject;
			// An occupied spawn cell ends the game, and the loop stops before the remaining blocks
			// and preview slots are updated.
			if (gridObjects [x, y] != null) {
				EndGame ();
				return;
			}
			
			if (nextTetris [i] != null) {
				PoolManager.Pools ["squarePool"].Despawn (nextTetris [i].transform);
			}
			nextTetris [i] = PoolManager.Pools ["squarePool"].Spawn (items [GetCurPrefabId (nextObjectId)].transform, GetPosition (xN, yN), Quaternion.identity).gameObject;
		}
		
		
		// The preview's bounding-box midpoint; subtracting it and adding box_brick's position
		// centres the shape in the preview box.
		Vector3 center = (GetPosition(minIM, minJM) + GetPosition(maxIM, maxJM))/2f;
		for (int i = 0; i < 4; i++) {
			nextTetris[i].transform.position += -center + GameObject.Find("box_brick").transform.position;
			nextTetris[i].transform.parent = groupBricks.transform;
			
		}
		groupBricks.transform.localScale = new Vector3(0.7f,0.7f,1.0f);
		
		
	}
	
	private void resetPosition ()
	{
		int[] curValue = GetTetrisValue (curObjectId);
		for (int i = 0; i < 4; i++) {
			int index = curValue [i];
			int x = curI - index / 4;
			int y = curJ + index % 4;
			curObjects [i].transform.position = GetPosition (x, y);
		}
	}
	
	/// <summary>
	/// Each cell is 36 / 100 = 0.36 world units; for example cell (11, 6) maps to background_table
	/// plus (0.18 * ratio, 0.18).
	/// </summary>
	private Vector3 GetPosition (int i, int j)
	{
		return GameObject.Find ("background_table").transform.position + new Vector3(((j - 6f) * unitW / pixelPerUnit + 0.18f) * ratio, (i - 11f) * unitW / pixelPerUnit + 0.18f, 0.0f);
	}
	
	
	/// <summary>
	/// Gives each shape id its prefab in items, with all rotations of a shape sharing one; unknown
	/// ids give -1.
	/// </summary>
	private int GetCurPrefabId (int id)
	{
		switch (id) {
		case 1:
			return 0;
		case 2:
			return 0;
		case 3:
			return 1;
		case 4:
			return 1;
		case 5:
			return 1;
		case 6:
			return 1;
		case 7:
			return 2;
		case 8:
			return 2;
		case 9:
			return 2;
		case 10:
			return 2;
		case 11:
			return 3;
		case 12:
			return 4;
		case 13:
			return 4;
		case 14:
			return 4;
		case 15:
			return 4;
		case 16:
			return 5;
		case 17:
			return 5;
		case 18:
			return 6;
		case 19:
			return 6;
		default:
			return -1;
		}
	}
	
	/// <summary>
	/// Rotation cycle for goCircle: 1 and 2 swap, 3 to 6, 7 to 10 and 12 to 15 loop in fours, 16/17
	/// and 18/19 swap, and 11 maps to itself.
	/// </summary>
	private int GetNextObjectId (int id)
	{
		switch (id) {
		case 1:
			return 2;
		case 2:
			return 1;
		case 3:
			return 4;
		case 4:
			return 5;
		case 5:
			return 6;
		case 6:
			return 3;
		case 7:
			return 8;
		case 8:
			return 9;
		case 9:
			return 10;
		case 10:
			return 7;
		case 11:
			return 11;
		case 12:
			return 13;
		case 13:
			return 14;
		case 14:
			return 15;
		case 15:
			return 12;
		case 16:
			return 17;
		case 17:
			return 16;
		case 18:
			return 19;
		case 19:
			return 18;
		default:
			return -1;
		}
	}
	
	/// <summary>
	/// Four cell offsets per shape id in a 4 by 4 box; unknown ids return null.
	/// </summary>
	private int[] GetTetrisValue (int id)
	{
		switch (id) {
		case 1:
			return new int[]{0, 4, 8, 12};
		case 2:
			return new int[]{0, 1, 2, 3};
		case 3:
			return new int[]{0, 1, 2, 6};
		case 4:
			return new int[]{1, 5, 8, 9};
		case 5:
			return new int[]{0, 4, 5, 6};
		case 6:
			return new int[]{0, 1, 4, 8};
		case 7:
			return new int[]{2, 4, 5, 6};
		case 8:
			return new int[]{0, 4, 8, 9};
		case 9:
			return new int[]{0, 1, 2, 4};
		case 10:
			return new int[]{0, 1, 5, 9};
		case 11:
			return new int[]{0, 1, 4, 5};
		case 12:
			return new int[]{0, 1, 2, 5};
		case 13:
			return new int[]{1, 4, 5, 9};
		case 14:
			return new int[]{1, 4, 5, 6};
		case 15:
			return new int[]{0, 4, 5, 8};
		case 16:
			return new int[]{1, 4, 5, 8};
		case 17:
			return new int[]{0, 1, 5, 6};
		case 18:
			return new int[]{1, 2, 4, 5};
		case 19:
			return new int[]{0, 4, 5, 9};
		default:
			return null;
		}
	}
	
	private void showBest ()
	{
		int best = PlayerPrefs.GetInt ("best");
		if (best < score) {
			best = score;
			PlayerPrefs.SetInt ("best", best);
		}
		lblBest.text = "" + best;
	}
	
	private void showScore ()
	{
		lblScore.text = "" + score;
	}
	
	private void showBonus (int bonus)
	{
		if (bonus > 0) {
			_text = (GameObject)Instantiate (textBonus.gameObject, Vector3.zero, Quaternion.identity);
			_text.GetComponent<TextMesh> ().text = "+" + bonus;
			iTween.MoveBy (_text, iTween.Hash ("y", 1, "time", 2, "delay", 0, "oncomplete", "bonusEnd"));
			Destroy (_text, 1.5f);
		}
		
		
	}
	

	private void initValue ()
	{
		// One empty object fills every border cell; collision checks only test for a non-null
		// reference.
		GameObject wall = new GameObject();
		for (int j = 0; j < 12; j++) {
			gridObjects [0, j] = wall;
			gridObjects [21, j] = wall;
		}
		
		for (int i = 0; i < 22; i++) {
			gridObjects [i, 0] = wall;
			gridObjects [i, 11] = wall;
		}
	}
	
	private void Update ()
	{
	}
	
	private bool canMove ()
	{
		int[] curValue = GetTetrisValue (curObjectId);
		for (int i = 0; i < 4; i++) {
			int index = curValue [i];
			int x = curI - index / 4;
			int y = curJ + index % 4;
			if (gridObjects [x, y] != null) {
				return false;
			}
		}
		return true;
	}
	
	public void goDown ()
	{
		if (isPaused || isEndGame) {
			return;
		}
		// Moves first and tests after, restoring curI if any cell below is blocked.
		curI--;
		if (canMove ()) {
			if (PlayerPrefs.GetString ("soundEnabled").CompareTo("true")==0) {
				AudioSource.PlayClipAtPoint (moveClip, transform.position);
			}
			resetPosition ();
		} else {
			curI++;
			int[] curValue = GetTetrisValue (curObjectId);
			for (int i = 0; i < 4; i++) {
				int index = curValue [i];
				int x = curI - index / 4;
				int y = curJ + index % 4;
				gridObjects [x, y] = curObjects [i];
			}
			if (PlayerPrefs.GetString ("soundEnabled").CompareTo("true")==0) {
				AudioSource.PlayClipAtPoint (lockClip, transform.position);
			}
			clearFullRows ();
			isEndDown = true;
			if (!isEndGame) {
				StartNewItem ();
			}
		}
		// Restarting here means a manual drop also resets the wait before the next automatic drop
		// and applies any speed set by countLevel.
		CancelInvoke ();
		InvokeRepeating ("goDown", speed, speed);
		
	}
	
	private void EndGame ()
	{
		foreach (GameObject g in nextTetris) {
			Debug.Log (g.name); 
			Destroy (g); 
		}
		GameObject _gameover = Instantiate (gameOver, new Vector3 (0, 15, 0), Quaternion.identity) as GameObject;
		iTween.MoveTo (_gameover, iTween.Hash ("position", Vector3.zero, "time", 2, "delay", 0));
		isEndGame = true;
		if (PlayerPrefs.GetString ("soundEnabled").CompareTo("true")==0) {
			AudioSource.PlayClipAtPoint (gameOverClip, transform.position);
		}
		ShowAdmob.Instance.ShowInterstitial2();
	}
	
	private void clearFullRows ()
	{
		int i = 1;
		int num = 0;
		Vector3 pos_lb = Vector3.zero;
		// i advances only past rows that are not full; after a clear the rows above drop into row
		// i, so that index is checked again.
		while (i <= Manager.initI) {
			bool isFull = true;
			for (int j = 1; j <= 10; j++) {
				if (gridObjects [i, j] == null) {
					isFull = false;
					break;
				}
			}
			
			if (!isFull) {
				i++;
			} else {
				
				num++;
				clearedRows++;
				for (int j = 1; j <= 10; j++) {
					GameObject square = gridObjects [i, j];
					if (j == 5) {
						pos_lb = square.transform.position;
					}
					PoolManager.Pools ["squarePool"].Despawn (square.transform);
					gridObjects [i, j] = null;
				}
				// Shifts rows i+1 to 20 down by one, moving both the grid references and the block
				// positions.
				for (int k = i; k <= 19; k++) {
					for (int j = 1; j <= 10; j++) {
						if (gridObjects [k + 1, j] != null) {
							gridObjects [k + 1, j].transform.position = GetPosition (k, j);
							gridObjects [k, j] = gridObjects [k + 1, j];
							gridObjects [k + 1, j] = null;
						}
					}
				}
				if (PlayerPrefs.GetString ("soundEnabled").CompareTo("true")==0) {
					AudioSource.PlayClipAtPoint (clearClip, transform.position); 
				}
			}
		}
		if (num > 0) {
			// One row gives 1 point, two give 4, four give 16.
			int bonus = num * num;
			score += bonus;
			drawScore ();
			showBonus (bonus);
		}
	}
	
	private void drawScore ()
	{
		showScore ();
		countLevel ();
	}
	
	private void countLevel ()
	{
		
		// Finds i with levelValues[i] <= clearedRows < levelValues[i+1] and sets level to i+1; if
		// no bracket matches, level is unchanged.
		for (int i = 0; i < levelValues.Length - 1; i++) {
			if (clearedRows >= levelValues [i] && clearedRows < levelValues [i + 1]) {
				level = i + 1;
				break;
			}
		}
		// Example: level 3 gives 0.7 seconds between automatic drops once goDown restarts its
		// timer.
		speed = 1 - level * 0.1f;
		showBest ();
	}
	
	public void goRight ()
	{
		// The move sound plays even when the move is blocked and undone.
		curJ++;
		if (canMove ()) {
			resetPosition ();
		} else {
			curJ--;
		}
		if (PlayerPrefs.GetString ("soundEnabled").CompareTo("true")==0) {
			AudioSource.PlayClipAtPoint (moveClip, transform.position);
		}
		
	}
	
	public void goLeft ()
	{
		curJ--;
		if (canMove ()) {
			resetPosition ();
		} else {
			curJ++;
		}
		if (PlayerPrefs.GetString ("soundEnabled").CompareTo("true")==0) {
			AudioSource.PlayClipAtPoint (moveClip, transform.position);
		}
		
	}
	
	public void goCircle ()
	{
		// The rotated shape is tested at the same anchor; any taken cell cancels the rotation
		// without sound.
		int nextId = GetNextObjectId (curObjectId);
		int[] nextValue = GetTetrisValue (nextId);
		for (int i = 0; i < 4; i++) {
			int index = nextValue [i];
			int x = curI - index / 4;
			int y = curJ + index % 4;
			if (gridObjects [x, y] != null) {
				return;
			}
		}
		
		curObjectId = GetNextObjectId (curObjectId);
		int[] curValue = GetTetrisValue (curObjectId);

		int maxJM = curJ;
		int minIM = curI;

		for (int i = 0; i < 4; i++) {
			int index = curValue [i];
			int x = curI - index / 4;
			int y = curJ + index % 4;
			
			if(maxJM < y){
				maxJM = y;
			}
			
			if(minIM > x){
				minIM = x;
			}
		}
		
		// Example: maxJM 11 moves curJ left by 1, and minIM 0 moves curI up by 1.
		if(maxJM>= 11){
			curJ = curJ + 12 - maxJM - 2;
		}
		if(minIM <= 0){
			curI = curI - minIM + 1;
		}

		
		resetPosition ();
		if (PlayerPrefs.GetString ("soundEnabled").CompareTo("true")==0) {
			AudioSource.PlayClipAtPoint (rotageClip, transform.position);
		}
		
	}
	
	
	
}
