/*
 * Turns JSON response text into the project's item, user, event and token objects with SimpleJSON,
 * and each TryParse method returns false only when the parser gives back no root node. Item and
 * user entries share one layout: each entry is an object whose single key is the entry's ID and
 * whose value holds the fields. IDfromNodeValue recovers that key from the entry's serialized
 * text, and the entry's first child supplies the fields. Parsing problems inside an item or a user
 * list are logged rather than thrown.
 */
using UnityEngine;

using SimpleJSON;

using System.Collections.Generic;

/// <summary>
/// This helper class has methods to parse each type of JSON object into object usable across the project.
/// </summary>

public class ParserHelper
{
		// Parses JSON with list of items (fields and attributes) 
		public static bool TryParseItemsList(string jsonText, out List<STL250Item> items, out int itemsTotal)
		{
				JSONNode node = JSON.Parse(jsonText);
				items = null;
				itemsTotal = 0;
				if (node == null) {
						return false;
				}
		
				// The total count is read only when the key is present, so itemsTotal stays 0
				// without it.
				string totalString = node ["total"];
				if (!string.IsNullOrEmpty (totalString)) {
						itemsTotal = node ["total"].AsInt;
				}
		
				items = new List<STL250Item> ();
				// Every child at index i of the root becomes an item, so the root is expected to
				// hold only item entries.
				for (int i=0; i < node.Count; i++) {
						STL250Item item = CreateItemWithNode (node [i]);
						items.Add (item);
				}    
				return true;
		}

		// Parses JSON of single item with all fields and attributes
		public static bool TryParseItem(string jsonText, out STL250Item item)
		{
				JSONNode node = JSON.Parse(jsonText);
				item = null;
				if (node == null){
						return false;
				}
				item = CreateItemWithNode(node);
				return true;
		}

		// Parses specific JSON node and returns new STL250Item initiated with parsing results
		public static STL250Item CreateItemWithNode(JSONNode node) {
				STL250Item item = new STL250Item();
				try {
						// The ID is taken before node is replaced with its first child, because
						// only the outer entry text carries the key.
						item.ID = IDfromNodeValue(node.ToString());
						node = node[0];
						
						item.Text = node["description"];
						item.Title = node["site_name"];
						item.Lat = node["latitude"].AsFloat;
						item.Lon = node["longitude"].AsFloat;
						item.Location = node["location"];
						item.Type = (ItemType)node["item_type"].AsInt;
						item.OfferType = (ItemOfferType)node["offer_type"].AsInt;
						// The vendor and shared flags are set only when their keys exist, and
						// otherwise keep the item's existing values.
						if (node["vendor"] != null) {
								item.IsVendorItem = node["vendor"].AsInt == 1;
						}
						item.IconURL = node["image"];
						if (node["sharedfb"] != null) {
								item.CollectionSharedToFacebook = node["sharedfb"].AsInt == 1;
						}
						if (node["sharedtw"] != null) { 
								item.CollectionSharedToTwitter = node["sharedtw"].AsInt == 1;
						}
				} catch (System.Exception ex) {
						Debug.Log(ex.Message+"\n node: "+node);
				}
				
			return item;
		}

		/// <summary>
		/// Splits a leaderboard-style list into other users' scores and the caller's own score and
		/// rank. Entries carrying my_score or my_rank fill me under "score" or "rank", and every
		/// other entry with a readable ID becomes a user.
		/// </summary>
		public static bool TryParseUsersList(string jsonText, out List<STL250User> users, out Dictionary<string,int> me) {
				JSONNode node = JSON.Parse(jsonText);

				me = null;
				users = null;
				if (node == null) {
						return false;
				}

				users = new List<STL250User>();
				me = new Dictionary<string, int>();
				try {
						for (int i=0; i < node.Count; i++) {
								JSONNode singleNode = node[i];
								
								string myScore = singleNode["my_score"];
								string myRank = singleNode["my_rank"];
								// A second my_score or my_rank entry makes Add throw, and so does
								// a non-numeric value in int.Parse. The catch below then ends the
								// loop, keeps whatever was gathered so far and still returns true.
								if (myScore != null)
								{
										me.Add("score", int.Parse(myScore));
								}
								else if (myRank != null)
								{
										me.Add("rank", int.Parse(myRank));
								}
								else
								{
										string userID = IDfromNodeValue(singleNode.ToString());
										if (!string.IsNullOrEmpty(userID))
										{
												STL250User user = new STL250User(userID);
												JSONNode userNode = singleNode[0];
												// An entry without a child value is skipped rather
												// than added with zero points.
												if (userNode == null) {
														continue;
												}
												user.Points = userNode["score"].AsInt;
												users.Add(user);
										}
								}
						}
				} catch (System.Exception ex) {
						Debug.Log("Exception when parsing users list: "+ex.Message);
				}
				return true;
		}

		public static bool TryParseAuthToken(string jsonText, out string token) {
				return TryParseField (jsonText, RequestHelper.kAccessTokenParam, out token);
		}

		public static bool TryParseField(string jsonText, string fieldName, out string token)
		{
				JSONNode node = JSON.Parse(jsonText);
				token = null;
				if (node == null) {
						return false;
				}
				token = node[fieldName];
				// A missing field converts to null, so the result is false even though the JSON
				// itself parsed.
				return token != null;
		}
		
		public static bool TryParseEvents(string jsonText, out List<STL250Event> events) {
				JSONNode node = JSON.Parse(jsonText);
				events = null;
				if (node == null) {
						return false;
				}
		
				events = new List<STL250Event>();
				for (int i=0; i < node.Count; i++) {
						STL250Event singleEvent = new STL250Event();
						singleEvent.ID = node[i]["id"];
						singleEvent.Name = node[i]["title"];
						singleEvent.Text = node[i]["description"];
						singleEvent.IconURL = node[i]["image_url"];
						singleEvent.OpenURL = node[i]["link"];
						singleEvent.Location = node[i]["location"];
						singleEvent.StartDate = node[i]["start_date"];
						singleEvent.EndDate = node[i]["end_date"];

						events.Add(singleEvent);
				}    
				return true;
		}

		/// <summary>
		/// Takes the text before the first colon, drops its first character and strips the quotes.
		/// For example, {"123":{...}} gives {"123" and then "123" and then 123. Any exception, such
		/// as one from a null or empty string, yields null.
		/// </summary>
		private static string IDfromNodeValue(string node) {
				try {
						return node.Split(':')[0].Substring(1).Replace("\"", string.Empty);
				} catch (System.Exception) {
						return null;
				}
		}
}
