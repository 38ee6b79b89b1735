/*
 * Slides a distance label in from the left screen edge and back out with a position tween, and can
 * hide it entirely through Enabled. AdjustUI sizes the widget and recomputes the visible and
 * hidden x positions from the scaled indicator width.
 */
using UnityEngine;

public class DistanceIndicatorController : MonoBehaviour {
	
	public UILabel distanceLabel;
	
	private float visibleX, hiddenX;
	private bool shown;
	private Transform leftAnchor, rightAnchor;
	
	public bool Enabled {
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}
	
	public bool Shown {
		get { return shown; }
	}
	
	// Use this for initialization
	void Start () {
		shown = false;
		visibleX = -Screen.width/2 + AppProperties.DISTANCE_INDICATOR_WIDTH/2;
		hiddenX = -Screen.width/2 - AppProperties.DISTANCE_INDICATOR_WIDTH/2;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void AdjustUI() {
		UIWidget widget = GetComponent<UIWidget>();
		widget.width = AppProperties.DISTANCE_INDICATOR_WIDTH;
		visibleX = -Screen.width/2 + AppProperties.DISTANCE_INDICATOR_WIDTH/2;
		hiddenX = -Screen.width/2 - AppProperties.DISTANCE_INDICATOR_WIDTH/1.7f;
		AppController.AdjustLabelFonts(gameObject);
		Enabled = false;
	}
	
	public void Show(bool show) {
		TweenPosition tween = GetComponentInChildren<TweenPosition>();
		tween.from = transform.localPosition;
		// Each tween starts from the current position, so repeated calls continue from wherever
		// the last tween stopped. The targets sit 10 units beyond the visible x or 80 beyond the
		// hidden x.
		tween.to = transform.localPosition.SetX(show? visibleX-10 : hiddenX-80);
		tween.duration = AppProperties.SHORT_ANIMATION_DURATION;
		tween.ResetToBeginning();
		tween.PlayForward();
		shown = show;
	}
	
	public void SetDistance(float distance) {
		distanceLabel.text = "" + (int)(distance);
	}
}
