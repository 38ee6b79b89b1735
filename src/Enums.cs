/// <summary>
/// Build flavour of the app; AppProperties.APP_TYPE names the one this project builds.
/// </summary>
public enum AppType
{
	STW
}

/// <summary>
/// Screen change animations. SceneController finishes a switch only for FromRight, FromLeft and
/// None, so Default must stay equal to one of them.
/// </summary>
public enum Transition
{
	None,
	FromRight,
	FromLeft,
	Default = FromRight
}

/// <summary>
/// Buttons of the share popup; the popup's button objects carry these names.
/// </summary>
public enum ShareButton
{
	FB,
	TW,
	Mail
}

/// <summary>
/// Tab bar buttons; every value needs an entry in TabBarController's title table.
/// </summary>
public enum TabBarItem
{
	About,
	Support,
	STLPage,
	HowToPlay,
	Play,
	Vault,
	Missing,
	Redeemed,
	Leaderboard,
	Visit,
	Map
}

/// <summary>
/// Items of the main screen's round segment menu; button objects are named after them.
/// </summary>
public enum SegmentMenuItem
{
	Play,
	HowTo,
	Vault,
	Events
}

/// <summary>
/// Normal keeps the content area below the nav bar.
/// </summary>
public enum NavBarStyle
{
	Normal
}

/// <summary>
/// Item lists kept by Vault, one per server state plus the nearby search.
/// </summary>
public enum StorageType
{
	Nearby,
	Vault,
	Missing,
	Redeemed
}

/// <summary>
/// Kind of collectable, as the server's item_type number; matches the icon names in
/// AppProperties.
/// </summary>
public enum ItemType
{
	Cake = 0,
	Offer = 1,
	Giveaway = 2
}

/// <summary>
/// What an item gives when collected, as the server's offer_type number.
/// </summary>
public enum ItemOfferType
{
	Offer = 0,
	FunFact = 1
}

/// <summary>
/// Screen classes chosen by Device.GetTextureResolution; AppController scales the UI from it.
/// </summary>
public enum TextureResolution
{
	LowRes,
	Normal,
	HiRes,
	UltraHiRes
}
