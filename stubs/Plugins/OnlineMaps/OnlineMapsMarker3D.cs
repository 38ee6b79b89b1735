// Stand-in for Online Maps' 3D marker: a scene object (its prefab's clone, or an empty object) on the
// map object, placed where its coordinates fall between the map's corners (latitude by Mercator y) and
// hidden outside them.
// The map spans local x -5..5 (west to east) and z 5..-5 (north to south), as a 10x10 plane does.
using UnityEngine;

[System.Serializable]
public class OnlineMapsMarker3D
{
	/// <summary>x longitude, y latitude.</summary>
	public Vector2 position;
	public GameObject prefab;
	public string label = string.Empty;
	public GameObject instance;

	public void Init(Transform parent)
	{
		if (instance == null)
		{
			instance = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject("Marker3D");
			OnlineMapsMarker3DInstance link = instance.GetComponent<OnlineMapsMarker3DInstance>();
			if (link == null) link = instance.AddComponent<OnlineMapsMarker3DInstance>();
			link.marker = this;
		}
		instance.transform.parent = parent;
	}

	public void Update(Vector2 topLeft, Vector2 bottomRight, int zoom)
	{
		if (instance == null) return;
		float rx = (position.x - topLeft.x) / (bottomRight.x - topLeft.x);
		double top = OnlineMapsUtils.MercatorY(topLeft.y);
		float ry = (float)((top - OnlineMapsUtils.MercatorY(position.y)) / (top - OnlineMapsUtils.MercatorY(bottomRight.y)));
		bool visible = rx >= 0 && rx <= 1 && ry >= 0 && ry <= 1;
		if (instance.activeSelf != visible) instance.SetActive(visible);
		float y = instance.transform.localPosition.y;
		instance.transform.localPosition = new Vector3((rx - 0.5f) * 10f, y, (0.5f - ry) * 10f);
	}
}

/// <summary>Links a marker's scene object back to its marker.</summary>
public class OnlineMapsMarker3DInstance : MonoBehaviour
{
	public OnlineMapsMarker3D marker;
}
