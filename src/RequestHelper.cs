/*
 * Builds and sends the app's HTTP calls to the offers server and hands each result back through a
 * callback. Every public Request method puts its values into query parameters or JSON body fields,
 * then starts a coroutine on AppController.Controller that runs ServerRequest. ServerRequest adds
 * the saved access token, login provider, campaign and API version headers, polls until the
 * request finishes, and passes on either the response text or null. Callbacks receive a null error
 * string on success and a message on failure. Parsed lists are written into static fields on Vault
 * before the callback runs, and the RSS path bypasses ServerRequest entirely.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

/// <summary>
/// ServerRequest casts the integer read from PlayerPrefs under "LoginMethod" to this enum,
/// defaulting to 0 (velreria), so member order decides which provider a stored number means;
/// reordering members changes that mapping. The member name itself is sent as text through
/// ToString.
/// </summary>
public enum LoginProvider
{
	velreria,
	facebook,
	google,
	twitter,
	none
};

public static class RequestHelper
{
	/// <summary>
	/// Key names the server expects in query strings and JSON bodies; the k*Header fields further
	/// down are HTTP header names.
	/// </summary>
	public static string kDistParam = "dist";
	public static string kLatParam = "lat";
	public static string kLonParam = "lon";
	public static string kPinParam = "offer_code";
	public static string kOfferIdParam = "offer_id";
	public static string kLimitParam = "limit";
	public static string kStateParam = "state";
	public static string kEmailParam = "email";
	public static string kProviderParam = "provider";
	public static string kUserIDParam = "userid";
	public static string kUsernameParam = "username";
	public static string kNameParam = "name";
	public static string kPasswordParam = "password";
	public static string kAccessTokenParam = "access_token";
	public static string kTokenSecretParam = "token_secret";
	public static string kClaimedOfferIDParam = "claimed_offer_id";
	public static string kProviderUserIDParam = "provider_userid";
	public static string kPlayerCountParam = "player_count";
	public static string kPointsParam = "points";

	public static string kTokenHeader = "ACCESS_TOKEN";
	public static string kProviderHeader = "ACCESS_PROVIDER";
	public static string kCampaignHeader = "CAMPAIGN_CODE";
	public static string kApiVersionHeader = "API_VERSION";

	/// <summary>
	/// paramsDict is sent as the JSON body. For any provider but velreria it must contain
	/// access_token, and for any provider but twitter it must contain email, since both are read
	/// with the indexer, which throws on a missing key.
	/// </summary>
	public static void RequestLogin ( Action<string, Dictionary<string,string> > callback, LoginProvider provider, Dictionary<string,string> paramsDict ) {
		// The velreria provider registers an account on the server, while every other provider
		// connects an account already authenticated elsewhere.
		string url = "https://offers-api.example" + ( provider == LoginProvider.velreria ? "/api/register" : "/api/connect" );
		AppController controller = AppController.Controller;
		controller.StartCoroutine( ServerRequest( url, null, ( response ) => {
			
			//Error request
			if ( response == null ) {
				callback ( "Connect response is NULL", null );
				return;
			}
			
			//Parsing auth token in responce
			string authToken = string.Empty;
			if ( provider == LoginProvider.velreria ) {
				ParserHelper.TryParseAuthToken( response, out authToken );
			} else {
				// An outside provider's token is passed back unchanged instead of being read from
				// the response.
				authToken = paramsDict[ kAccessTokenParam ];
			}
			
			//Error parsing auth token
			if ( authToken == null ) {
				callback ( "Can't parse auth token", null );
				return;
			}
			
			//Everything is ok, returning auth token and email
			Dictionary<string,string> paramsReturn = new Dictionary<string, string>() { { kAccessTokenParam, authToken } };
			// For twitter the returned dictionary holds only the token, so reading its email key
			// would throw.
			if ( provider != LoginProvider.twitter ) {
				paramsReturn.Add ( kEmailParam, paramsDict[ kEmailParam ] );
			}
			callback ( null, paramsReturn );
		}, paramsDict ) );
	}
	
	/// <summary>
	/// Sends the nickname as a JSON body field; any non-null response counts as success, whatever
	/// its content.
	/// </summary>
	public static void RequestAddName ( Action<string> callback, string newName ) {
		string url = "https://offers-api.example/api/addname";
		AppController controller = AppController.Controller;
		controller.StartCoroutine( ServerRequest( url, null, ( response ) => {
			
			if ( response == null ) {
				callback ( "Error adding nickname" );
			} else {
				callback ( null );
			}
			
		}, new Dictionary<string,string>() { { kUsernameParam, newName } } ) );
	}

	/// <summary>
	/// Success means only that the HTTP request completed; the response text is not inspected.
	/// </summary>
	public static void RequestResetPwd ( Action<string> callback, string email ) {
		string url = "https://offers-api.example/api/resetpassword";
		AppController controller = AppController.Controller;
		controller.StartCoroutine( ServerRequest( url, null, ( response ) => {
			
			if ( response == null ) {
				callback ( "Error sending request" );
			} else {
				callback ( null );
			}
			
		}, new Dictionary<string,string>() { { kEmailParam, email } } ) );
	}

	public static void RequestAddPoints ( Action<string> callback, int points ) {
		string url = "https://offers-api.example/api/points";
		AppController controller = AppController.Controller;
		controller.StartCoroutine( ServerRequest( url, null, ( response ) => {
			
			if ( response == null ) {
				callback ( "Error adding points" );
			} else {
				callback ( null );
			}
			
		}, new Dictionary<string,string>() { { kPointsParam, points.ToString() } } ) );
	}
	
	/// <summary>
	/// The offer ID goes in the JSON body, and the response must contain a claimed_offer_id field,
	/// which is written to item.ClaimedID before the callback. The same item instance is returned
	/// on both success and failure.
	/// </summary>
	public static void RequestClaim ( Action<string, STL250Item> callback, STL250Item item ) {
		string url = "https://offers-api.example/api/claim";
		AppController controller = AppController.Controller;
		controller.StartCoroutine( ServerRequest( url, null, ( response ) => {
			
			//Error claiming
			if ( response == null ) {
				callback ( "Error claiming offer", item );
			} else {
				
				//Parsing claimed offer id
				string claimedID = null;
				if ( !ParserHelper.TryParseField( response, kClaimedOfferIDParam, out claimedID ) ) {
					callback ( "Error parsing claimed offer id", item );
					return;
				}
				
				//Everything is ok, returning claimed offer id
				item.ClaimedID = claimedID;
				callback ( null, item );
			}
			
		}, new Dictionary<string,string>() { { kOfferIdParam, item.ID } } ) );
	}
	
	/// <summary>
	/// The provider is sent by enum name, such as "facebook"; the response content is ignored.
	/// </summary>
	public static void RequestShared ( Action<string, STL250Item> callback, STL250Item item, LoginProvider provider ) {
		string url = "https://offers-api.example/api/shared";
		AppController controller = AppController.Controller;
		controller.StartCoroutine( ServerRequest( url, null, ( response ) => {
			
			//Error sending notification
			if ( response == null ) {
				callback ( "Error sending sharing notification", item );
			} else {
				callback ( null, item );
			}
			
		}, new Dictionary<string,string>() { { kOfferIdParam, item.ID }, { kProviderParam, provider.ToString() } } ) );
	}
	
	public static void RequestRedeem ( Action<string, STL250Item> callback, string pin, STL250Item item ) {
		string url = "https://offers-api.example/api/redeem";
		AppController controller = AppController.Controller;
		controller.StartCoroutine( ServerRequest( url, null, ( response ) => {
			
			//Error redeeming claim
			if ( response == null || response.Contains( "error" ) || response.Contains( "invalid" ) ) {
				callback ( "Error redeeming offer", item );
			} else {
				callback ( null, item );
			}
			
		}, new Dictionary<string,string>() { { kPinParam, pin }, { kOfferIdParam, item.ID } } ) );
	}
	
	/// <summary>
	/// All three values go into the JSON body, not the query string. The invariant culture keeps
	/// the decimal point a period, so 52.5f is sent as "52.5" even where the device locale would
	/// write "52,5". The limit default must be a compile-time constant.
	/// </summary>
	public static void RequestNearbyItems ( Action<string> callback, float lat, float lon, int rad, int limit = AppProperties.MaxMissingItems ) {
		
		//Request web url
		string url = "https://offers-api.example/api/offers";
		
		//Setup request params
		Dictionary<string,string> reqParams = new Dictionary<string, string>() { 
			{ kLimitParam, limit.ToString() },
			{ kLatParam,  lat.ToString( CultureInfo.InvariantCulture ) },
			{kLonParam, lon.ToString( CultureInfo.InvariantCulture ) }
		};
		
		//Make web request
		AppController controller = AppController.Controller;
		controller.StartCoroutine( RequestItems( url, null, callback, StorageType.Nearby, reqParams ) );
	}
	
	/// <summary>
	/// There is no Nearby entry, so RequestStoredItems with StorageType.Nearby throws
	/// KeyNotFoundException.
	/// </summary>
	private static Dictionary<StorageType, string> storageParamNames = new Dictionary<StorageType, string>() {
		{ StorageType.Vault, "captured" },
		{ StorageType.Missing, "missing" },
		{ StorageType.Redeemed, "redeemed" }
	};
	
	/// <summary>
	/// The state goes into the query string (for Missing, "?state=missing"). The last location
	/// sample and a fixed limit of 50 go into the JSON body.
	/// </summary>
	public static void RequestStoredItems ( StorageType type, Action<string> callback ) {
		
		//Request web url
		string url = "https://offers-api.example/api/offers";
		
		//Setup request params
		Dictionary<string,string> reqParams = new Dictionary<string, string>() { { kStateParam, storageParamNames[type] } };
		Dictionary<string,string> jsonFields = new Dictionary<string, string>() { 
			{ "lat", UnityEngine.Input.location.lastData.latitude.ToString( CultureInfo.InvariantCulture ) },
			{ "lon", UnityEngine.Input.location.lastData.longitude.ToString( CultureInfo.InvariantCulture ) },
			{ "limit", string.Empty + 50 }
		};
		
		//Make web request
		AppController controller = AppController.Controller;
		controller.StartCoroutine( RequestItems( url, reqParams, callback, type, jsonFields ) );
	}
	
	/// <summary>
	/// The player count goes in the JSON body. Only a successful parse replaces Vault.leaderboard
	/// and Vault.myRank; on failure the old values stay.
	/// </summary>
	public static void RequestLeaderboard ( Action<string> callback ) {
		string url = "https://offers-api.example/api/leaderboard";
		AppController controller = AppController.Controller;
		controller.StartCoroutine( ServerRequest( url, null, ( response ) => {
			
			//Error request
			if ( response == null ) {
				callback ( "Can't load leaderboards" );
				return;
			}
			
			//Parsing users
			List<STL250User> usersList = null;
			Dictionary<string, int> myRankList = null;		
			if ( ParserHelper.TryParseUsersList ( response, out usersList, out myRankList ) ) {
				Vault.leaderboard = usersList;
				Vault.myRank = myRankList;
				callback ( null );
			} else {
				callback ( "Can't parse users list" );
			}
			
		}, new Dictionary<string,string>() { { kPlayerCountParam, AppProperties.LeaderboardPlayersLimit.ToString() } } ) );
	}
	
	/// <summary>
	/// Limit and the optional date travel in the query string; no JSON fields are given, so the
	/// request has no body.
	/// </summary>
	public static void RequestEvents ( Action<string> callback, int limit, string date = null ) {
		
		//Request web url
		string url = "https://offers-api.example/api/events";
		
		//Setup request params
		Dictionary<string,string> reqParams = new Dictionary<string, string>() { { "limit", string.Empty + limit } };
		if ( !string.IsNullOrEmpty( date ) ) {
			reqParams.Add ( "date", date );
		}
		
		//Make web request
		AppController controller = AppController.Controller;
		controller.StartCoroutine( ServerRequest( url, reqParams, ( response ) => {
			
			//Error request
			if ( response == null ) {
				callback ( "Can't load events" );
				return;
			}
			
			//Parsing events
			List<STL250Event> eventsArray = null;
			if ( ParserHelper.TryParseEvents ( response, out eventsArray ) ) {
				Vault.events = eventsArray;
				callback ( null );
			} else {
				callback ( "Can't parse events list" );
			}
			
		} ) );
	}
	
	/// <summary>
	/// Events come from RSSReader rather than ServerRequest, so none of the app headers are sent; a
	/// non-null list replaces Vault.events.
	/// </summary>
	public static void RequestEventsRSS ( string url, Action<string> callback, int limit, string date = null ) {

		AppController controller = AppController.Controller;
		controller.StartCoroutine( RSSRequest( url, ( response ) => {

			if ( response != null ) {
				Vault.events = response;
				callback ( null );
			} else {
				callback ( "Can't load events" );
			}

		} ) );

	}

	/// <summary>
	/// Yielding on the nested coroutine makes this coroutine end only after the response has been
	/// handled. The total count is kept only for Missing.
	/// </summary>
	private static IEnumerator RequestItems ( string requestURL, Dictionary<string, string> requestParams, Action<string> callback, StorageType storageType, Dictionary<string, string> jsonFields = null ) {
		yield return AppController.Controller.StartCoroutine( ServerRequest( requestURL, requestParams, ( response ) => {
			
			//Error request
			if ( response == null ) {
				callback ( "Can't load " + storageType.ToString() + " items" );
				return;
			}
			
			//Parsing items
			List<STL250Item> items = null;
			int totalCount = 0;
			if ( ParserHelper.TryParseItemsList ( response, out items, out totalCount ) ) {
				SetStorageItems( storageType, items );
				if ( storageType == StorageType.Missing ) {
					Vault.missingItemsTotal = totalCount;
				}
				callback ( null );
			} else {
				callback ( "Can't parse items list" );
			}
			
		}, jsonFields ) );
	}
	
	/// <summary>
	/// The item ID becomes a path segment. The parsed item is not stored in Vault and is only
	/// passed to the callback.
	/// </summary>
	public static void RequestItemDetails ( string itemId, Action<string, STL250Item> callback ) {
		string url = "https://offers-api.example/api/offer/" + itemId;
		AppController controller = AppController.Controller;
		controller.StartCoroutine( ServerRequest( url, null, ( response ) => {
			
			//Error request
			if ( response == null ) {
				callback ( "Can't load item " + itemId, null );
				return;
			}
			
			//Parsing item
			STL250Item item = null;
			if ( ParserHelper.TryParseItem ( response, out item ) ) {
				callback ( null, item );
			} else {
				callback ( "Can't parse item " + itemId, null );
			}
			
		} ) );
	}
	
	private static void SetStorageItems ( StorageType storageType, List<STL250Item> items ) {
		switch ( storageType ) {
		case StorageType.Nearby:
			// Except removes every item also found in pending4ClaimItems and, as a set operation,
			// also drops duplicates, comparing with STL250Item's equality.
			Vault.nearbyItems = items.Except( Vault.pending4ClaimItems ).ToList();
			break;
		case StorageType.Missing:
			// Missing items are capped at MaxMissingItems before being placed on the map.
			Vault.missingItems = items.Count < AppProperties.MaxMissingItems ? items : items.GetRange( 0, AppProperties.MaxMissingItems ) ;
			AR.SetMapItems( Vault.missingItems, false,true);
			break;
		case StorageType.Vault:
			Vault.vaultItems = items;
			break;
		case StorageType.Redeemed:
			Vault.redeemedItems = items;
			break;
		}
	}
	
	/// <summary>
	/// Backslashes are doubled before quotes are escaped, so the backslashes added for quotes are
	/// not doubled again: a"b\ becomes a\"b\\. A null value returns null, which string
	/// concatenation turns into empty text.
	/// </summary>
	private static string EscapeJson ( string value ) {
		if ( value == null ) return null;
		return value.Replace( "\\", "\\\\" ).Replace( "\"", "\\\"" );
	}
	
	/// <summary>
	/// Every Request method funnels through here. Query, headers and body are built, the request is
	/// sent, and the callback gets the response text or null.
	/// </summary>
	private static IEnumerator ServerRequest ( string url, Dictionary<string, string> parameters, Action<string> callback, Dictionary<string, string> jsonFields = null, Dictionary<string,string> headers = null ) {
		
		//Compose params
		string paramsStr = "?";
		if ( parameters != null && parameters.Count > 0 ) {
			foreach ( string paramName in parameters.Keys ) {
				paramsStr += paramName + "=" + parameters[paramName] + "&";
			}
		}
		// This drops the last '&', or the lone '?' when there are no parameters, which leaves the
		// URL unchanged.
		paramsStr = paramsStr.Substring( 0, paramsStr.Length - 1 );
		string requestURL = url + paramsStr;
		string response = null;
		
		//Compose headers
		Hashtable headersTable = new Hashtable ();
		string headersStr = string.Empty;
		
		//Compile access token
		string accessToken = PlayerPrefs.GetString( "AccessToken", null );
		if ( accessToken == null ) {
			Debug.LogWarning ( "Access token is NULL when sending request to: " + url );
		}
		headersTable.Add ( kTokenHeader, accessToken );
		// headersStr is used only for logging, with the token masked as "***".
		headersStr += kTokenHeader + " : " + ( accessToken == null ? "null" : "***" );
		
		//Compile provider
		headersTable.Add ( kProviderHeader, ( ( LoginProvider ) PlayerPrefs.GetInt( "LoginMethod", 0 ) ).ToString() ); 
		headersStr += "\n" + kProviderHeader + " : " + ( ( LoginProvider ) PlayerPrefs.GetInt( "LoginMethod", 0 ) ).ToString();

		//Compile campaign
		string campId = Debug.isDebugBuild ? "YOUR_DEV_CAMPAIGN_CODE" : "YOUR_LIVE_CAMPAIGN_CODE";
		headersTable.Add ( kCampaignHeader, campId ); 
		headersStr += "\n" + kCampaignHeader + " : " + campId;
		
		//Compile API version
		string apiVersion = "2";
		headersTable.Add ( kApiVersionHeader, apiVersion ); 
		headersStr += "\n" + kApiVersionHeader + " : " + apiVersion ;
		
		//Compile additional params
		if ( headers != null ) {
			foreach ( string header in headers.Keys ) {
				headersTable.Add ( header, headers[ header ] );
			}
		}
		
		//Compile JSON string
		string jsonStr = string.Empty;
		if ( jsonFields != null ) {
			foreach ( string field in jsonFields.Keys ) {
				jsonStr += "\"" + EscapeJson( field ) + "\":\"" + EscapeJson( jsonFields[ field ] ) + "\",\n";
			}
		}
		// This removes the final ",\n", so one field gives {\n"limit":"50"\n}.
		if ( jsonStr.Length > 2 ) jsonStr = jsonStr.Substring( 0, jsonStr.Length - 2 );
		jsonStr = "{\n" + jsonStr + "\n}";
		
		//Headers for json
		headersTable.Add ( "content-type", "application/json" );
		byte[] bytes = Encoding.UTF8.GetBytes( jsonStr );
		// With no fields the text is "{\n\n}", four characters, so bytes becomes null and WWW
		// sends a GET; any field gives a body and a POST.
		if ( jsonStr.Length < 5 ) bytes = null;
		
		WWW request = new WWW ( requestURL, bytes, headersTable );
		Debug.Log ( "Server Request to:  " + requestURL + "\nHTTP headers: " + headersStr );
		
		//Wait until request is done
		while ( !request.isDone )
			yield return new WaitForSeconds ( 0.25f );
		
		// Any transport or HTTP error reaches the callback as null, which is why every caller
		// treats null as failure.
		if ( !string.IsNullOrEmpty( request.error ) ) {
			Debug.Log ( "Error requesting server: " + requestURL + "\nerror:" + request.error );
			callback ( null );
			yield break;
		}
		response = request.text;
		Debug.Log ( "Server Responce received for request: " + requestURL );
		callback ( response );
	}

	/// <summary>
	/// No yield comes before the callback, so it runs during the StartCoroutine call, before
	/// RequestEventsRSS returns. A null EventsChannel gives a null list.
	/// </summary>
	static IEnumerator RSSRequest ( string url, Action<List<STL250Event>> callback )
	{
		RSSReader reader = new RSSReader( url );

		if ( reader.EventsChannel != null ) {
			callback( reader.EventsChannel.items );
		} else {
			callback( null );
		}
		yield break;
	}
}
