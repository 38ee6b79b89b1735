/**
 * This is a simple example of how to use Online Maps.
 */

using UnityEngine;

public class ExampleGUI : MonoBehaviour 
{
    private OnlineMaps api;
    private string search = string.Empty;
    /// <summary>
    /// Created lazily on the first OnGUI call, because GUI.skin may only be read inside OnGUI; it
    /// copies the button style but with 1-pixel top and bottom margins so the zoom rows sit close
    /// together.
    /// </summary>
    private GUIStyle rowStyle;

    private void OnEnable()
    {
        api = GetComponent<OnlineMaps>();
    }

    private void OnGUI()
    {
        if (rowStyle == null)
        {
            rowStyle = new GUIStyle(GUI.skin.button);
            RectOffset margin = rowStyle.margin;
            rowStyle.margin = new RectOffset(margin.left, margin.right, 1, 1);
        }

        GUILayout.BeginArea(new Rect(5, 40, 30, 255), GUI.skin.box);
        if (GUILayout.Button("-")) api.zoom--;
        // Eighteen thin buttons, one for each zoom level from 3 to 20; clicking the fifth from the
        // top sets zoom 7.
        for (int i = 3; i < 21; i++)
        {
            if (GUILayout.Button(string.Empty, rowStyle, GUILayout.Height(10))) api.zoom = i;
        }
        if (GUILayout.Button("+")) api.zoom++;
        GUILayout.EndArea();

        GUI.Box(new Rect(5, 5, Screen.width - 10, 30), string.Empty);
        GUI.Label(new Rect(10, 10, 100, 20), "Find place:");
        search = GUI.TextField(new Rect(80, 10, Screen.width - 200, 20), search);
        // Releasing Return or keypad Enter runs the same search as the Search button.
        if (Event.current.type == EventType.KeyUp)
        {
            if (Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter)
            {
                api.FindLocation(search);
            }
        }
        if (GUI.Button(new Rect(Screen.width - 110, 10, 100, 20), "Search"))
        {
            api.FindLocation(search);
        }
    }
}
