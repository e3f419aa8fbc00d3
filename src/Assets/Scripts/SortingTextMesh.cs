/*
 * Puts this object's renderer on the button sorting layer at start, by name and then by ID.
 */
using UnityEngine;

public class SortingTextMesh : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		GetComponent<Renderer> ().sortingLayerName = "button";
		GetComponent<Renderer> ().sortingLayerID = 3;
	}
	
	void Update () {
		
	}
	
}
