// Stand-in for Online Maps' control base: a map control on the map's object. Each frame it lets the
// pointer drag the map when HitTest says the pointer is over it (the grabbed coordinates stay under
// the pointer), then calls AfterUpdate.
using UnityEngine;

public abstract class OnlineMapsControlBase : MonoBehaviour
{
	/// <summary>The map this control drives; the controls set it in OnEnable.</summary>
	protected OnlineMaps api;

	bool dragging;
	Vector2 grabbed;

	/// <summary>Map coordinates (x longitude, y latitude) under the pointer.</summary>
	protected abstract Vector2 GetCoords();

	/// <summary>Map coordinates under a screen position in pixels.</summary>
	protected abstract Vector2 GetCoords(Vector2 position);

	/// <summary>Whether the pointer is over the map.</summary>
	protected virtual bool HitTest()
	{
		return true;
	}

	protected virtual void AfterUpdate()
	{
	}

	protected virtual void Update()
	{
		if (api == null) return;
		if (!Input.GetMouseButton(0)) dragging = false;
		else if (!dragging)
		{
			if (HitTest()) { dragging = true; grabbed = GetCoords(); }
		}
		else
		{
			Vector2 now = GetCoords();
			if (now != grabbed) api.position += grabbed - now;
		}
		AfterUpdate();
	}
}
