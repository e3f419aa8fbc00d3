using UnityEngine;

public class Bubble : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
		// The same random amount comes off both axes, and the random time sets each bubble's own
		// pulse rate.
		float scaleX = Random.Range (0.04f, 0.08f);
		float time = Random.Range (1f, 2f);
		iTween.ScaleTo (gameObject, iTween.Hash ("scale", new Vector3 (gameObject.transform.localScale.x - scaleX, gameObject.transform.localScale.y - scaleX, 0), "time", time, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear));
	}
	// Update is called once per frame
	void Update ()
	{
		
	}
}
