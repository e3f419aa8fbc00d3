/*
 * Turns taps and clicks into commands for the Manager singleton. It also keeps the sound setting
 * in step across PlayerPrefs, an animator flag and the AudioListener pause. Each frame it casts a
 * ray from the mouse through the main camera and acts on the name prefix of the object hit. The
 * isPaused, isEndGame and isEndDown flags live on Manager and are read and written from here.
 */
using UnityEngine;

public class Control : MonoBehaviour
{
	public Animator prAnimator;
	public Animator soundAnim;
	private string soundEnabled;
	// Use this for initialization
	void Start ()
	{
		prAnimator = GameObject.Find ("pause_resume").GetComponent<Animator> ();
		soundEnabled = PlayerPrefs.GetString ("soundEnabled");
		setSound ();
	}
	
	void setSound ()
	{
		// Any other stored value, such as a key never saved, leaves the animator flag and the
		// listener as they are.
		if (soundEnabled == "true") {
			soundAnim.SetBool ("soundEnabled", true);
			AudioListener.pause = false;
		} else {
			if (soundEnabled == "false") {
				soundAnim.SetBool ("soundEnabled", false);
				AudioListener.pause = true;
			}
		}
	}
	
	 /// <summary>
	 /// Toggles from the animator flag, not the stored string, then saves it so Manager's sound
	 /// checks follow the new state.
	 /// </summary>
	 void ChangeSound ()
	{
		if (soundAnim.GetBool ("soundEnabled")) {
			soundAnim.SetBool ("soundEnabled", false);
			PlayerPrefs.SetString ("soundEnabled", "false");
			PlayerPrefs.Save ();
			AudioListener.pause = true;
		} else {
			soundAnim.SetBool ("soundEnabled", true);
			PlayerPrefs.SetString ("soundEnabled", "true");
			PlayerPrefs.Save ();
			AudioListener.pause = false;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.LoadLevel ("MainScreen");
		}
		// While the button is held over a down object, goDown runs every frame until a piece locks
		// and sets isEndDown; goDown itself ignores pause and game end.
		if (Input.GetButton ("Fire1")) {
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (ray, out hit, Mathf.Infinity)) {
				if (hit.transform != null) {
					// Hitting a hidden object ends the whole Update, skipping the release and tap
					// checks for this frame.
					if (!hit.transform.gameObject.renderer.enabled) {
						return;
					}
					if (hit.transform.gameObject.name.StartsWith ("down")) {
						if (!Manager.Instance ().isEndDown) {
							Manager.Instance ().goDown ();
						}
					}
				}
				
			}
		}
		
		// isEndDown is cleared only when the release happens over the down button.
		if (Input.GetButtonUp ("Fire1")) {
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			
			if (Physics.Raycast (ray, out hit, Mathf.Infinity)) {
				if (hit.transform != null) {
					if (!hit.transform.gameObject.renderer.enabled) {
						return;
					}
					if (hit.transform.gameObject.name.StartsWith ("down")) {
						Manager.Instance ().isEndDown = false;
					}
				}
				
			}
		}
		
		if (Input.GetMouseButtonDown (0)) {
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (ray, out hit, Mathf.Infinity)) {
				if (hit.transform != null) {
					if (!hit.transform.gameObject.renderer.enabled) {
						return;
					}
					if (hit.transform.gameObject.name.StartsWith ("right")) {
						
						if (!Manager.Instance ().isPaused && !Manager.Instance ().isEndGame) {
							Manager.Instance ().goRight ();
						}
					} else {
						if (hit.transform.gameObject.name.StartsWith ("left")) {
							if (!Manager.Instance ().isPaused && !Manager.Instance ().isEndGame) {
								Manager.Instance ().goLeft ();
							}
						} else {
							if (hit.transform.gameObject.name.StartsWith ("circle")) {
								
								if (!Manager.Instance ().isPaused && !Manager.Instance ().isEndGame) {
									Manager.Instance ().goCircle ();
								}
								
							} else {
								if (hit.transform.gameObject.name.StartsWith ("sound")) {
									
									if (!Manager.Instance ().isPaused && !Manager.Instance ().isEndGame) {
										ChangeSound ();
									}
									
								} else {
									if (hit.transform.gameObject.name.StartsWith ("pause_resume")) {
										if (!Manager.Instance ().isEndGame) {
											// The animator flag holds the pause state;
											// Manager.isPaused is set to match it.
											if (prAnimator.GetBool ("isPaused")) {
												prAnimator.SetBool ("isPaused", false);
												Manager.Instance ().isPaused = false;
												AudioSource.PlayClipAtPoint (Manager.Instance ().unPauseClip, transform.position);
											
											} else {
												prAnimator.SetBool ("isPaused", true);
												Manager.Instance ().isPaused = true;
												AudioSource.PlayClipAtPoint (Manager.Instance ().pauseClip, transform.position);
												// Random.Range(0, 1) always gives 0, which equals
												// min, so pausing shows an interstitial whenever one
												// is loaded.
												ShowAdmob.Instance.ShowInterstitial (0, 1);
											}
										}
										
									} else { 
										if (hit.transform.gameObject.name.StartsWith ("exit")) {
											// Random.Range(0, 4) gives 0 to 3, so about one exit
											// in four shows a loaded interstitial.
											ShowAdmob.Instance.ShowInterstitial (0, 4);
											Application.LoadLevel ("MainScreen");
										}
									}
								}
							}
						}
					}
				}
			}
		} 
	}
}
