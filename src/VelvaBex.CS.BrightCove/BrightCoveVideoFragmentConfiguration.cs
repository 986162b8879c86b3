/*
 * Configuration element holding defaults for a video list fragment: its title, description, item
 * count, thumbnail display and sorting. Name and Description substitute built-in text when left
 * empty. The other settings take their attribute DefaultValue, so an empty element yields five
 * items, no thumbnails, descending by publish date.
 */
using System.Configuration;

namespace VelvaBex.CS.BrightCove
{
	public class BrightCoveVideoFragmentConfiguration : ConfigurationElement
	{
		[ConfigurationProperty("name", IsRequired = false)]
		public string Name
		{
			get { return string.IsNullOrEmpty(base["name"].ToString())?"Bright Cove Videos":(string)base["name"]; }
		}

		[ConfigurationProperty("description", IsRequired = false)]
		public string Description
		{
			get { return string.IsNullOrEmpty(base["description"].ToString())?"Most recent videos on Bright Cove":(string)base["description"]; }
		}

		[ConfigurationProperty("listSize", IsRequired = false,DefaultValue=5)]
		public int ListSize
		{
			get { return (int)base["listSize"]; }
		}
		
		[ConfigurationProperty("showThumbnail", IsRequired = false,DefaultValue=false)]
		public bool ShowThumbnail
		{
			get { return (bool)base["showThumbnail"]; }
		}
		/// <summary>
		/// The attribute text is converted by enum member name, so it must match a BCSortOrder
		/// member.
		/// </summary>
		[ConfigurationProperty("sortOrder", IsRequired = false,DefaultValue=BCSortOrder.DESC)]
		public BCSortOrder SortOrder
		{
			get { return (BCSortOrder)base["sortOrder"]; }
		}
		[ConfigurationProperty("sortBy", IsRequired = false,DefaultValue=BCSortByType.PUBLISH_DATE)]
		public BCSortByType SortBy
		{
			get { return (BCSortByType)base["sortBy"]; }
		}
	}
}
