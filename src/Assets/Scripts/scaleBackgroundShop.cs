/*
 * Stretches this sprite at start so it covers the main orthographic camera's whole view; objects
 * without a SpriteRenderer are left alone.
 */
using UnityEngine;

public class scaleBackgroundShop : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Resize();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Resize() {
		SpriteRenderer cachedRender = GetComponent<SpriteRenderer>();
		if (cachedRender == null) {
			return;
		}
		
		transform.localScale =  new Vector3(1, 1, 1);
		
		float width = cachedRender.sprite.bounds.size.x;
		float height = cachedRender.sprite.bounds.size.y;
		float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
		// Example: orthographicSize 5 on a 1080 by 1920 screen gives a view 10 high and 5.625
		// wide, so a sprite 2.5 wide gets x scale 2.25.
		float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

		Vector3 theScale = transform.localScale;
		theScale.x = worldScreenWidth / width;
		transform.localScale = theScale;
		
		Vector3 theScale2 = transform.localScale;
		theScale2.y = worldScreenHeight / height;
		transform.localScale = theScale2;
	}
}
