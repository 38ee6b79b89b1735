/*
 * Loads an Atom feed from a URL and turns up to sixteen of its entries into STL250Event objects
 * held in EventsChannel. The constructor does all of the work in one synchronous pass. It finds
 * the root element named feed, copies the feed's title, link and updated values, then decodes each
 * entry's content, takes the first image URL from it, and strips tags line by line.
 */
using UnityEngine;
using System.Xml;
using System;
using System.Collections.Generic;

public class RSSReader 
{
	private XmlTextReader rssReader;
	private XmlDocument rssDoc;

	private XmlNode nodeRss;
	private XmlNode nodeChannel;
	private XmlNode nodeItem;

	public Channel EventsChannel;
	
	public RSSReader(string feedURL)
	{
		EventsChannel = new Channel();
		EventsChannel.items = new List<STL250Event>();
		rssReader = new XmlTextReader(feedURL);
		// With no resolver on the reader or the document, external resources such as DTDs are not
		// fetched.
		rssReader.XmlResolver = null;
		rssDoc = new XmlDocument();
		rssDoc.XmlResolver = null;
		
		rssDoc.Load(rssReader);

		for (int i=0; i<rssDoc.ChildNodes.Count; i++ )
		{
			Debug.Log("Doc: "+rssDoc.ChildNodes[i].Name);
			if (rssDoc.ChildNodes[i].Name=="feed")
			{
				nodeRss = rssDoc.ChildNodes[i];
			}
		}
		// If no root is named feed, nodeRss stays null and the following lines throw.
		nodeChannel = nodeRss;
		EventsChannel.title = nodeChannel["title"].InnerText;
		EventsChannel.link = nodeChannel["link"].InnerText;
		EventsChannel.lastBuildDate = nodeChannel["updated"].InnerText;

		int cnt = 0;
		for (int i=0; i< nodeChannel.ChildNodes.Count; i++)
		{
			// The check runs before each child, so at most 16 entries are kept, counting from 0 to
			// 15.
			if (cnt>15)
			{
				break;
			}
			if (nodeChannel.ChildNodes[i].Name=="entry")
			{
				
				nodeItem = nodeChannel.ChildNodes[i];
				STL250Event newsItem = new STL250Event();
				newsItem.Name = nodeItem["title"].InnerText;
				newsItem.OpenURL = nodeItem["link"].InnerText;
				newsItem.Category = nodeItem["category"] != null ? nodeItem["category"].InnerText : null;
				string fullText = nodeItem["content"] != null ? nodeItem["content"].InnerText : string.Empty;
				Debug.Log(fullText);
				// &amp; is replaced last, so "&amp;quot;" ends as the literal "&quot;" rather than
				// a quote.
				fullText = fullText.Replace("&#39;", "'");
				fullText = fullText.Replace("&#8217;", "'");
				fullText = fullText.Replace("&#8230;", string.Empty);
				fullText = fullText.Replace("&#160;", " ");
				fullText = fullText.Replace("&nbsp;", " ");
				fullText = fullText.Replace("&ndash;", "-");
				fullText = fullText.Replace("&quot;", "\"");
				fullText = fullText.Replace("&amp;", "&");

				int indexOfImg = fullText.IndexOf("img src=\"");
				if (indexOfImg!=-1)
				{
						// "img src=\"" is 9 characters long, so the URL starts at indexOfImg+9.
						// For example, with img src="a.png" at index 0, the closing quote is at 14
						// and Substring(9, 5) gives a.png.
						int indexOfEndOfUrl = fullText.IndexOf("\"",indexOfImg+10);
						if (indexOfEndOfUrl!=-1)
						{
								newsItem.IconURL = fullText.Substring(indexOfImg + 9,indexOfEndOfUrl - indexOfImg - 9);
						}
				}

				// Both literal and entity-escaped br tags act as line breaks, and empty pieces are
				// dropped.
				string[] sentences = fullText.Split(new string[] {"&lt;br /&gt", "&lt;br/&gt", "<br/>", "<br />" },StringSplitOptions.RemoveEmptyEntries);
				for (int k=0; k< sentences.Length; k++)
				{
						string sentence = sentences[k];
						// Each <...> pair is removed in turn. A '<' with no later '>' stops the
						// stripping and is left in the text.
						while (sentence.Contains("<"))
						{
								int position = sentence.IndexOf("<");
								int end = sentence.IndexOf(">", position + 1);
								if (end == -1)
								{
										break;
								}
								sentences[k] = sentence.Remove (position, end - position + 1);
								sentence = sentences[k];
						}
						sentences[k]+="\n";
				}
				fullText = "";
				foreach (string text in sentences) fullText+=text;
				newsItem.Text = fullText;

				EventsChannel.items.Add (newsItem);
				cnt++;
			}
		}
	}

	public class Channel
	{
		public string title;
		public string link;
		public string description;
		public string webMaster;
		public string lastBuildDate;
		public List<STL250Event> items;
	}
	
}
