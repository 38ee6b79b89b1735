using UnityEngine;

/// <summary>
/// Holds the widgets of one direction step; it has no behaviour of its own.
/// </summary>
public class DirectionStepController : MonoBehaviour {
	
	public UISprite background;
	public UILabel direction, number;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
