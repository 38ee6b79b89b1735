/*
 * Data record for one offer, with its type, offer type, location and display fields, plus flags
 * for whether its collection or redemption was shared to Twitter or Facebook. Identity rests on ID
 * alone, so separately built copies with the same ID compare equal and hash alike.
 */
using UnityEngine;

public class STL250Item : STL250Entity
{
    public bool CollectionSharedToTwitter;

    public bool CollectionSharedToFacebook;

    public bool RedemptionSharedToTwitter;

    public bool RedemptionSharedToFacebook;

	public STL250Item() 
    {
	
	}

	public STL250Item(ItemType type, ItemOfferType contentType, string id, string text) 
	{
		Type = type;
		OfferType = contentType;
		ID = id;
		Text = text;
	}
    public ItemType Type { get; set; }
    public ItemOfferType OfferType { get; set; }
    /// <summary>
    /// ItemID
    /// </summary>
    public string ID { get; set; }
    public string ClaimedID { get; set; }
	public string Text { get; set; }
	public string Title { get; set; }
	public string Location { get; set; }
	public string IconURL { get; set; }
	public float  Lat { get; set; }
	public float  Lon { get; set; }
	public Vector2 Distance { get; set; }
	public bool IsVendorItem { get; set; }
    public string CapturedPhotoPath { get; set; }

	/// <summary>
	/// Each list load parses new copies, so the same offer is the same item by ID.
	/// </summary>
	public override bool Equals(object obj)
	{
		STL250Item other = obj as STL250Item;
		// Two items whose IDs are both null also count as equal.
		return other != null && other.ID == ID;
	}

	public override int GetHashCode()
	{
		// A null ID hashes to 0, which keeps hashing consistent with Equals.
		return ID == null ? 0 : ID.GetHashCode();
	}
}
