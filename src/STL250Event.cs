/*
 * Plain data record for one event, with display text, location, float coordinates, start and end
 * dates held as strings, and several link fields.
 */
using UnityEngine;

public class STL250Event : STL250Entity
{
	public STL250Event() 
    {
        
    }
    public string ID { get; set; }
    public string Text { get; set; }
	public string Name { get; set; }
	public string Location { get; set; }
	public string IconURL { get; set; }
	public float  Lat { get; set; }
	public float  Lon { get; set; }
	public string StartDate { get; set; }
	public string EndDate { get; set; }
	public string OpenURL { get; set; }
	public string EALink { get; set; }
	public string WebLink { get; set; }
    public string Category { get; set; }
    public string Guid { get; set; }


}
