using UnityEngine;

/// <summary>
/// Destroys its own object when a bonus label's iTween move ends.
/// </summary>
public class BonusMove : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
	}
	
	
	
	/// <summary>
	/// Name matches the "bonusEnd" oncomplete callback passed to iTween.MoveBy in
	/// Manager.showBonus.
	/// </summary>
	private void bonusEnd ()
	{
		Destroy (gameObject);
	}
}
