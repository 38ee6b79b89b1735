// Stand-in for NGUI (UI plug-in): the UI root, the UI camera and the sprite atlas. Roots and
// cameras keep static lists of the enabled ones, as NGUI does.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	/// <summary>Every enabled UI root, in the order they were enabled.</summary>
	public static List<UIRoot> list = new List<UIRoot>();

	void OnEnable()
	{
		list.RemoveAll(r => r == null);
		if (!list.Contains(this)) list.Add(this);
	}

	void OnDisable() { list.Remove(this); }
	void OnDestroy() { list.Remove(this); }
}

public class UICamera : MonoBehaviour
{
	static List<UICamera> list = new List<UICamera>();

	/// <summary>The Camera of the first enabled UI camera.</summary>
	public static Camera mainCamera {
		get {
			list.RemoveAll(c => c == null);
			return list.Count > 0 ? list[0].GetComponent<Camera>() : null;
		}
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }
	void OnDestroy() { list.Remove(this); }
}

public class UIAtlas : MonoBehaviour
{
	/// <summary>When set, sprites of this atlas are drawn from the replacement (e.g. a higher resolution atlas).</summary>
	public UIAtlas replacement;
}
