/// <summary>
/// Serializable path style and points, with a default line weight of 5.
/// </summary>
[System.Serializable]
public class GoogleMapPath
{
	public int weight = 5;
	
	public GoogleMapColor color;
	
	public bool fill;
	public GoogleMapColor fillColor;
	
	public GoogleMapLocation [] locations;
}
