/*
 * Connects the map to a GUITexture, turning the mouse position or a given screen position into map
 * coordinates through OnlineMapsUtils and reporting whether the cursor is over the texture.
 */
using UnityEngine;

/// <summary>
/// Map control for a GameObject with a GUITexture component
/// </summary>
[AddComponentMenu("Infinity Code/Controls/GUITexture")]
public class OnlineMapsGUITextureControl : OnlineMapsControlBase 
{
    /// <summary>
    /// Without a GUITexture the component removes itself, leaving api unset.
    /// </summary>
    private void OnEnable()
    {
        if (guiTexture == null)
        {
            Debug.LogError("Can not find GUITexture.");
            Destroy(this);
        }
        else api = GetComponent<OnlineMaps>();
    }

    protected override Vector2 GetCoords()
    {
        return OnlineMapsUtils.GetCoordsFromGUITexture(api, guiTexture);
    }

    protected override Vector2 GetCoords(Vector2 position)
    {
        return OnlineMapsUtils.GetCoordsFromGUITexture(api, guiTexture, position);
    }

    protected override bool HitTest()
    {
        return guiTexture.HitTest(Input.mousePosition);
    }
}
