/*
 * Shows 3D markers over a map drawn on this object's texture, placing each one from the map's
 * top-left and bottom-right coordinates and zoom whenever the map position changes. Pressing N
 * adds a marker at the cursor's map coordinates, and a raycast from the main camera shows the
 * label of any marker it hits as the map tooltip.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Map control for a GameObject with a Texture
/// </summary>
[AddComponentMenu("Infinity Code/Controls/Texture")]
public class OnlineMapsTextureControl : OnlineMapsControlBase
{
    /// <summary>
    /// Must not be null: OnEnable, AddMarker3D and OnChangePosition all copy or iterate it without
    /// a check.
    /// </summary>
    public OnlineMapsMarker3D[] markers3D;

    /// <summary>
    /// Method adds a 3D marker on the map
    /// </summary>
    /// <param name="markerPosition"> Coordinates</param>
    /// <param name="prefab">Marker prefab</param>
    /// <returns>Marker object</returns>
    public OnlineMapsMarker3D AddMarker3D(Vector2 markerPosition, GameObject prefab)
    {
        // Unlike the N-key path, no Update call follows, so this marker is placed at the next
        // position change.
        var lst = markers3D.ToList();
        var m = new OnlineMapsMarker3D { position = markerPosition, prefab = prefab };
        m.Init(transform);
        lst.Add(m);
        markers3D = lst.ToArray();
        return m;
    }

    protected override void AfterUpdate()
    {
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
        {
            var instance = hit.collider.gameObject.GetComponent<OnlineMapsMarker3DInstance>();
            if (instance != null)
            {
                // The tooltip is only set on a hit and is not cleared here when the cursor leaves
                // a marker.
                api.tooltip = instance.marker.label;
            }
        }

        if (Input.GetKeyUp(KeyCode.N))
        {
            var marker = new OnlineMapsMarker3D { position = GetCoords() };
            marker.Init(transform);
            marker.Update(api.topLeftPosition, api.bottomRightPosition, api.zoom);
            var lst = markers3D.ToList();
            lst.Add(marker);
            markers3D = lst.ToArray();
        }
    }

    private void OnEnable()
    {
        api = GetComponent<OnlineMaps>();
        // Removing first keeps the handler attached once however often the control is enabled.
        api.OnChangePosition -= OnChangePosition;
        api.OnChangePosition += OnChangePosition;
        foreach (var m in markers3D) m.Init(transform);
        // Places all markers at once instead of waiting for the first position change.
        OnChangePosition();
    }

    protected override Vector2 GetCoords()
    {
        return OnlineMapsUtils.GetCoordsFromTexture(api, gameObject);
    }

    protected override Vector2 GetCoords(Vector2 position)
    {
        return OnlineMapsUtils.GetCoordsFromTexture(api, gameObject, position);
    }

    private void OnChangePosition()
    {
        Vector2 tlPos = api.topLeftPosition;
        Vector2 brPos = api.bottomRightPosition;
        foreach (var m in markers3D) m.Update(tlPos, brPos, api.zoom);
    }

    private void RemoveMarker3D(OnlineMapsMarker3D marker)
    {
        var lst = markers3D.ToList();
        lst.Remove(marker);
        markers3D = lst.ToArray();
        // Also destroys the marker's spawned scene object, if one exists.
        if (marker.instance != null) Destroy(marker.instance);
    }
}
