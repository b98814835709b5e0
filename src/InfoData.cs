/*
 * Bundles a feed item with a main-page flag for the info pages.
 */
using UnityEngine;
using MyJsonClasses;

public class InfoData {

	public JFeedItem FeedItemData;
	public bool isMainPage;

	public InfoData(JFeedItem item, bool ismainpage)
	{
		FeedItemData = item;
		isMainPage = ismainpage;
	}

}
