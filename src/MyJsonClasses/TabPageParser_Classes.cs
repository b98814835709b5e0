/*
 * Serializable containers for a tab-list JSON reply: a result code, an error message and a list of
 * category items, each holding a main category, a title, secondary categories and a format string.
 */
using System;
using UnityEngine;

namespace MyJsonClasses
{
	// 首页类型
	[Serializable]
	public class JCategory
	{
		public string id;
		public string homePageLeftTopic;
		public string pageCategory;
		public string thumbnailUrl;
	}
	
	[Serializable]
	public class JCategoryItem
	{
		public JCategory category;
		public string title;
		public JCategory[] secondary;
		public string vRFormat;
	}
	
	[Serializable]
	public class JCategoryList
	{
		public JCategoryItem[] categoryList;
	}

	[Serializable]
	public class JTab
	{
		public string result_code;
		public string error_msg;
		public JCategoryList data;
	}
}
