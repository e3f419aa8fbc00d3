/*
 * Scales an object's x position and width by the same screen ratio Manager uses; objects tagged
 * button get the scaled height on both axes.
 */
using UnityEngine;

public class Scale : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
		float ratio = (float)(480 * Screen.width) / (float)(320 * Screen.height);
		float sy = transform.localScale.y * ratio;
		float px = transform.localPosition.x * ratio;
		transform.localPosition = new Vector3 (px, transform.localPosition.y, 0);
		if (gameObject.tag == "button") {
			transform.localScale = new Vector3 (sy, sy, 0.1f);
		} else {
			transform.localScale = new Vector3 (sy, transform.localScale.y, 0.1f);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
