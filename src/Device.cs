using UnityEngine;

public static class Device
{
	/// <summary>
	/// Classed by the shorter screen side, so the answer does not change with orientation. The
	/// layout sizes in AppProperties fit a 640-750 px wide screen (HiRes, scale 1); 320 px screens
	/// get LowRes, 480-600 px Normal (both scale 0.5), 1000 px and more UltraHiRes (scale 1.7).
	/// </summary>
	public static TextureResolution GetTextureResolution()
	{
		int side = Mathf.Min(Screen.width, Screen.height);
		if (side < 400) return TextureResolution.LowRes;
		if (side < 640) return TextureResolution.Normal;
		if (side < 1000) return TextureResolution.HiRes;
		return TextureResolution.UltraHiRes;
	}
}
