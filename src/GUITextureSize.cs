using UnityEngine;

/// <summary>
/// Resizes the GUITexture to fill the screen
/// </summary>
public class GUITextureSize : MonoBehaviour {

	// Use this for initialization
	void Start () {
      
       //resize the image size to fill the screen
       Rect r = guiTexture.pixelInset;
       float scale1 = (float)Screen.width / guiTexture.texture.width;
       float scale2 = (float)Screen.height / guiTexture.texture.height;
       // The larger scale makes the image cover the whole screen and crop the overflow. For a
       // 1920x1080 screen and a 1024x1024 texture, the image becomes 1920x1920.
       if (scale1 > scale2) {
           r.width = Screen.width;
           r.height = scale1 * guiTexture.texture.height;
       } else {
           r.height = Screen.height;
           r.width = scale2 * guiTexture.texture.width;
       }
       // Negative half offsets centre the image on its position.
       r.x = r.width / -2;
       r.y = r.height / -2;
       guiTexture.pixelInset = r;	
	}
}
