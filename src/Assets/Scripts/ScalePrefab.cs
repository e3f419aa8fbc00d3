using UnityEngine;

public class ScalePrefab : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		float ratio = (float)(480 * Screen.width) / (float)(320 * Screen.height);
		float sy = transform.localScale.y * ratio;
		// Width becomes the height scale times the aspect ratio; height is unchanged.
		transform.localScale = new Vector3 (sy, transform.localScale.y, 0.1f);
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
