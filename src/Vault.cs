using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The player's item lists as last loaded from the server. A null list has never been loaded;
/// the Load methods answer from a loaded list unless asked to force a reload.
/// </summary>
public static class Vault
{
	public static List<STL250Item> nearbyItems = new List<STL250Item>();
	public static List<STL250Item> missingItems;
	public static List<STL250Item> vaultItems;
	public static List<STL250Item> redeemedItems;
	/// <summary>
	/// Collected items whose claim the server has not confirmed yet; kept out of nearbyItems.
	/// </summary>
	public static List<STL250Item> pending4ClaimItems = new List<STL250Item>();
	public static int missingItemsTotal;

	public static List<STL250User> leaderboard;
	/// <summary>
	/// "score" and "rank" of the player, filled with the leaderboard.
	/// </summary>
	public static Dictionary<string, int> myRank;
	public static List<STL250Event> events;

	public static void LoadVaultItems(Action<string> callback, bool forceUpdate)
	{
		LoadStoredItems(StorageType.Vault, vaultItems, callback, forceUpdate);
	}

	public static void LoadMissingItems(Action<string> callback, bool forceUpdate)
	{
		LoadStoredItems(StorageType.Missing, missingItems, callback, forceUpdate);
	}

	public static void LoadRedeemedItems(Action<string> callback, bool forceUpdate)
	{
		LoadStoredItems(StorageType.Redeemed, redeemedItems, callback, forceUpdate);
	}

	static void LoadStoredItems(StorageType type, List<STL250Item> loaded, Action<string> callback, bool forceUpdate)
	{
		if (loaded != null && !forceUpdate)
			callback(null);
		else
			RequestHelper.RequestStoredItems(type, callback);
	}

	/// <summary>
	/// Always asks the server, as the player moves between calls.
	/// </summary>
	public static void LoadNearbyItems(Action<string> callback, float lat, float lon, int rad = AppProperties.MissingItemDistance, int limit = AppProperties.MaxMissingItems)
	{
		RequestHelper.RequestNearbyItems(callback, lat, lon, rad, limit);
	}

	/// <summary>
	/// Always asks the server, as scores and nicknames change between calls.
	/// </summary>
	public static void LoadLeaderboard(Action<string> callback, bool forceUpdate)
	{
		RequestHelper.RequestLeaderboard(callback);
	}

	public static void LoadEvents(Action<string> callback)
	{
		RequestHelper.RequestEvents(callback, AppProperties.MaxEventsItems);
	}

	/// <summary>
	/// Shows a collected item in the vault at once and claims it on the server; it stays in
	/// pending4ClaimItems until the claim succeeds. An unloaded vault is left for the server to
	/// fill, so it is not mistaken for a loaded one holding a single item.
	/// </summary>
	public static void AddItemToVault(STL250Item item)
	{
		if (vaultItems != null && !vaultItems.Contains(item))
			vaultItems.Insert(0, item);
		if (!pending4ClaimItems.Contains(item))
			pending4ClaimItems.Add(item);

		RequestHelper.RequestClaim((error, claimed) => {
			if (error == null) {
				pending4ClaimItems.Remove(claimed);
			} else {
				Debug.Log("Claim of item " + claimed.ID + " failed: " + error);
			}
		}, item);
	}
}
