// Stand-in for NGUI (UI plug-in): input field, buttons, grid, panel and scroll view. A tap on a
// button is `go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver)`; UIButtonMessage
// forwards it to its target with the button as argument.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>Shows the value; the label on the same object when not set.</summary>
	public UILabel label;
	public string defaultText = "";
	/// <summary>Called when the field becomes selected.</summary>
	public Action onSelected;

	string mValue = "";
	bool mSelected;

	UILabel Label { get { if (label == null) label = GetComponent<UILabel>(); return label; } }

	public string value {
		get { return mValue; }
		set {
			mValue = value ?? "";
			if (Label != null) Label.text = mValue;
		}
	}

	/// <summary>Selecting a disabled field does nothing; selecting calls onSelected.</summary>
	public bool isSelected {
		get { return mSelected; }
		set {
			if (value && (!enabled || mSelected)) return;
			mSelected = value;
			if (value && onSelected != null) onSelected();
		}
	}
}

public class UIButton : MonoBehaviour
{
	/// <summary>The object tinted with the colours below when hovered or pressed.</summary>
	public GameObject tweenTarget;
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public Color pressed = Color.gray;
}

public class UIButtonMessage : MonoBehaviour
{
	/// <summary>Receiver of the message; its own object when null.</summary>
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Gap between items when they are stacked by their own heights.</summary>
	public int itemsDistance;
	/// <summary>Stacks the items downward by their UIWidget heights plus itemsDistance instead of fixed cells.</summary>
	public bool repositionByItemHeight;

	void Start() { Reposition(); }

	/// <summary>Lays the active children out in transform order: one cell each along the arrangement.</summary>
	public void Reposition()
	{
		float y = 0f;
		int i = 0;
		for (int c = 0; c < transform.childCount; c++) {
			Transform child = transform.GetChild(c);
			if (!child.gameObject.activeSelf) continue;
			float z = child.localPosition.z;
			if (repositionByItemHeight) {
				child.localPosition = new Vector3(0f, y, z);
				UIWidget w = child.GetComponent<UIWidget>();
				y -= (w != null ? w.height : cellHeight) + itemsDistance;
			} else if (arrangement == Arrangement.Horizontal) {
				child.localPosition = new Vector3(i * cellWidth, 0f, z);
			} else {
				child.localPosition = new Vector3(0f, -i * cellHeight, z);
			}
			i++;
		}
	}
}

public class UIPanel : UIRect
{
	/// <summary>Clipping rectangle: x, y = centre, z, w = width, height.</summary>
	public Vector4 baseClipRegion;

	/// <summary>Size of the clip region, the screen when the panel does not clip.</summary>
	public float width { get { return baseClipRegion.z > 0f ? baseClipRegion.z : Screen.width; } }
	public float height { get { return baseClipRegion.w > 0f ? baseClipRegion.w : Screen.height; } }
}

public class UIScrollView : MonoBehaviour
{
	/// <summary>Scrolls back to the start: the content at the panel's origin.</summary>
	public void ResetPosition()
	{
		transform.localPosition = Vector3.zero;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	/// <summary>The scroll view that dragging this object scrolls.</summary>
	public UIScrollView scrollView;
}
