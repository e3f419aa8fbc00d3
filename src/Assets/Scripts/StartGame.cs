/*
 * Runs the title screen: on start it restores the saved sound setting and launches two cloud
 * spawners, and each frame it handles Escape and taps. The PlayerPrefs key "soundEnabled" holds
 * "true" or "false" and is kept in step with the "sound" Animator's bool and the AudioSource, so
 * the setting survives restarts. Taps are raycast, and the action is chosen by the hit object's
 * name prefix.
 */
using UnityEngine;
using System.Collections;

public class StartGame : MonoBehaviour {
	private string urlAndroid = string.Empty;
	private string urlIOS = string.Empty;
	private string urlWP = string.Empty;

	private AudioSource audioSource;

	public Animator soundAnimator;

	public GameObject[] clounds;

	// Use this for initialization
	void Start () {

		audioSource = GetComponent<AudioSource> ();
		soundAnimator = GameObject.Find ("sound").GetComponent<Animator>();

		// A missing key reads as empty, which marks a first launch: sound defaults to on and is
		// saved.
		string en = PlayerPrefs.GetString ("soundEnabled");
		if (en == null || en.Length == 0) {
			PlayerPrefs.SetString ("soundEnabled", "true");
			PlayerPrefs.Save();
			audioSource.Play();
			AudioListener.pause = false;
		} else {
			// Any stored value other than exactly "true" leaves sound off.
			soundAnimator.SetBool("soundEnabled", en.CompareTo("true")==0);

			if(en.CompareTo("true")==0){
				audioSource.Play();
				AudioListener.pause = false;
			}
		}

		// Two coroutines run side by side, giving two independent cloud streams.
		StartCoroutine (SpawnClound());
		StartCoroutine (SpawnClound());
	}

	IEnumerator SpawnClound() {
		yield return new WaitForSeconds(1);
		while (true) {
			Vector3 spawnPosition = new Vector3(-5, Random.Range(4,1),0);
			// The int Random.Range excludes its max, so only clounds[0] or clounds[1] is chosen.
			GameObject clound_ = clounds[Random.Range(0,2)];
			Object.Instantiate(clound_, spawnPosition, Quaternion.identity);
			
			// Waits 15 to 24 whole seconds between clouds.
			yield return new WaitForSeconds(Random.Range(15,25));
		}
	}
	
	// Update is called once per frame
	void Update () {

		//Exit app
		if (Input.GetKeyDown (KeyCode.Escape)) {
			
			if(GameObject.Find ("One shot audio")!=null){
				GameObject.Find ("One shot audio").GetComponent<AudioSource>().Stop ();
			}

			Application.Quit ();
		}

		if (Input.GetMouseButtonDown (0)) {
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (ray, out hit, Mathf.Infinity) && hit.transform != null ) {

				// Hidden objects keep their colliders, so taps on them are ignored here.
				if(!hit.transform.gameObject.renderer.enabled){
					return;
				}

				//START
				if(hit.transform.gameObject.name.StartsWith("start")){
					Application.LoadLevel("GameScreen");
				}
				//SOUND
				else if(hit.transform.gameObject.name.StartsWith("sound")){
					// The Animator bool is the current state; each tap flips it, the saved value
					// and playback together.
					if(soundAnimator.GetBool("soundEnabled")){
						soundAnimator.SetBool("soundEnabled", false);
						PlayerPrefs.SetString ("soundEnabled", "false");
						PlayerPrefs.Save();
						audioSource.Pause();
					} else {
						soundAnimator.SetBool("soundEnabled", true);
						PlayerPrefs.SetString ("soundEnabled", "true");
						PlayerPrefs.Save();
						audioSource.Play();
						AudioListener.pause = false;
					}
					
				}
				//EXIT
				else if(hit.transform.gameObject.name.StartsWith("exit")){
					Application.Quit ();
					Debug.Log ("exittt");
				}
				//RATE ME
				else if(hit.transform.gameObject.name.StartsWith("rate")){
					Debug.Log ("rate me");
				}
			}
		}
	}

	void OnRecord () {
	}

	void OnMore () {
	}
}
