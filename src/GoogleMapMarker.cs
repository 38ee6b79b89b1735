/// <summary>
/// Serializable marker settings: a size, a color, a label and the locations to mark.
/// </summary>
[System.Serializable]
public class GoogleMapMarker
{
	public enum GoogleMapMarkerSize
	{
		Tiny,
		Small,
		Mid
	}
	public GoogleMapMarkerSize size;
	public GoogleMapColor color;
	public string label;
	public GoogleMapLocation [] locations;
}
