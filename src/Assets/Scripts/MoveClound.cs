using UnityEngine;

public class MoveClound : MonoBehaviour {
	public float speed = 0.08f;
	public float lifeTime = 20f;
	// Use this for initialization
	void Start () {
		// Starts at the left edge at a random height, and is removed after lifeTime seconds.
		gameObject.transform.localPosition = new Vector3 (-5, Random.Range (4, -1), 0);
		Destroy (gameObject, lifeTime);
	}
	
	// Update is called once per frame
	void Update () {
		// Drifts right at speed units per second whatever the frame rate.
		gameObject.transform.Translate (Vector3.right * speed * Time.deltaTime);
	}
}
