/*
 * Stacks transforms vertically inside a scroll view, placing each one below the previous by half
 * of both heights plus a fixed gap, and sizing it to the panel width. Items are kept in add order
 * with their heights. Clear destroys those from an index onward and resets the scroll position.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollableList : MonoBehaviour 
{
	public UIScrollView scrollView;
	public float separationDist;
	
	private List< KeyValuePair< Transform, float > > listItems;
	
	// Use this for initialization
	void Start () 
	{
		listItems = new List< KeyValuePair< Transform, float > >();	
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void AddItemToList ( Transform item, float height )
	{
		item.parent = scrollView.transform;
		item.localScale = Vector3.one;
		
		item.gameObject.SetActive( true );
		
		if ( listItems.Count > 0 )
		{
			KeyValuePair< Transform, float > lastItem = listItems[ listItems.Count - 1 ];
			// With the last item at y 0 and height 100, a new height of 60 and a gap of 10, the
			// new item goes to y = 0 - (50 + 30 + 10) = -90.
			item.localPosition = new Vector3( 0, lastItem.Key.localPosition.y - ( ( lastItem.Value / 2 ) + ( height / 2 ) + separationDist ), 0 );
		}
		else
		{
			item.localPosition = Vector3.zero;
		}
		UIWidget widget = item.GetComponent<UIWidget> ();
		widget.width = ( int )scrollView.GetComponent< UIPanel >().width;
		widget.height = ( int )height;
		listItems.Add( new KeyValuePair< Transform, float >( item, height ) );
	}
	
	public void Clear ( int startingIndex = 0 )
	{
		for ( int i = listItems.Count - 1; i >= startingIndex; i-- )
		{
			DestroyImmediate( listItems[ i ].Key.gameObject );
		}
		
		for ( int i = listItems.Count - 1; i >= startingIndex; i-- )
		{
			listItems.RemoveAt( i );
		}
		ResetView();
	}
	
	public void ResetView ()
	{
		scrollView.ResetPosition();
		scrollView.transform.localPosition = Vector3.zero;
	}
}
