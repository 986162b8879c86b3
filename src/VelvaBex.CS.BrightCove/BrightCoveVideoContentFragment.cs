/*
 * Renders a configurable sidebar list of videos. AddContentControls reads this instance's stored
 * settings, falling back to configuration defaults. From them it builds a BrightCoveVideoQuery
 * with a fixed field list, sort and page size, and attaches the query to a BrightCoveVideoList.
 * For each item the list calls BindDefaultContent, which emits either a fixed-size floating box
 * with a thumbnail and optional text, or an li with the text alone. GetPropertyGroups declares the
 * setting keys that the Get*Value calls read, so the keys and defaults in both places must stay in
 * step.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using CommunityServer.Controls;
using CommunityServer.Components;
using CommunityServer.Configuration;
using Telligent.DynamicConfiguration.Components;

namespace VelvaBex.CS.BrightCove.Controls
{
	public class BrightCoveVideoContentFragment : ConfigurableContentFragmentBase
	{
		#region ContentFragment Controls

		public override void AddContentControls(Control control)
		{
			// The stored string is parsed by enum name, so any stored value that is not a
			// BCSortOrder or BCSortByType name throws. The fallback is the default's own ToString,
			// so it always parses.
			BCSortOrder sortOrder = (BCSortOrder)Enum.Parse(typeof(BCSortOrder), GetStringValue("sortOrder", BrightCoveConfiguration.Instance.FragmentDefaults.SortOrder.ToString()));
			BCSortByType sortBy = (BCSortByType)Enum.Parse(typeof(BCSortByType), GetStringValue("sortBy", BrightCoveConfiguration.Instance.FragmentDefaults.SortBy.ToString()));

			BrightCoveVideoList list = new BrightCoveVideoList();

			BrightCoveVideoQuery query = new BrightCoveVideoQuery ();
			query.SortBy=sortBy;
			query.SortOrder=sortOrder;
			// The service is asked for exactly these six fields for each video.
			query.Fields = new List<string>();
			query.Fields.Add("id");
			query.Fields.Add("name");
			query.Fields.Add("shortDescription");
			query.Fields.Add("thumbnailURL");
			query.Fields.Add("FLVURL");
			query.Fields.Add("linkURL");
			
			// Only PageSize is set from the settings; PageIndex keeps the query's own value.
			query.PageSize = this.GetIntValue("itemsInList",BrightCoveConfiguration.Instance.FragmentDefaults.ListSize);
			
			// Assigning QueryOverrides also adds the query to the list's child controls. QueryType
			// is left at its default, All, so the list fetches with FindAllVideos using these
			// fields and this sort.
			list.QueryOverrides = query;
			//if we are doing pictures, set the repeater, if not do a simple list
			list.ItemTemplate=new ItemTemplate(new ItemTemplate.DataBinder(BindDefaultContent),new ItemTemplate.ChildControlCreator(CreateDefaultContentControls));
			list.Tag = (this.GetBoolValue("showThumbnail",BrightCoveConfiguration.Instance.FragmentDefaults.ShowThumbnail)? WrappedControlTag.ListItem:WrappedControlTag.CommonSidebarListCompact);
			// The fallback "CommonSidebarList" matches the default declared for listStyle in
			// GetPropertyGroups.
			list.CssClass = this.GetStringValue("listStyle","CommonSidebarList");

			control.Controls.Add(list);
		}
		protected void BindDefaultContent(Control control, IDataItemContainer dataItemContainer)
		{
			// This runs once per bound item, re-reading the settings each time. A stored link
			// target that is not a BrightCoveVideoLinkTo name throws here.
			BrightCoveVideoLinkTo linkTo = (BrightCoveVideoLinkTo)Enum.Parse(typeof(BrightCoveVideoLinkTo),this.GetStringValue("linkTarget", BrightCoveVideoLinkTo.Video.ToString()));
			string displayProperty = this.GetStringValue("displayProperty", "Name");

			if(this.GetBoolValue("showThumbnail",BrightCoveConfiguration.Instance.FragmentDefaults.ShowThumbnail))
			{

				// The outer box is made taller than the thumbnail to leave room for text. With the
				// default height 90, "None" gives 90 × 1.25 = 112.5, which rounds to even as 112.
				// Any other property gives 90 × 1.75 = 157.5, which rounds to 158.
				double modifier = displayProperty.ToLower().Equals("none")?1.25:1.75;

				// These literals together form one style attribute, so their order (width, then
				// height, then the rest) must be kept.
				control.Controls.Add(new LiteralControl("<div style=\"margin:8px 8px 0 0;padding:0;width:"));
				control.Controls.Add(new LiteralControl(this.GetIntValue("thumbnailWidth",120).ToString()));
				control.Controls.Add(new LiteralControl("px;height:"));
				control.Controls.Add(new LiteralControl( Math.Round(this.GetIntValue("thumbnailHeight",90)*modifier,0, MidpointRounding.ToEven).ToString()));
				
				
				control.Controls.Add(new LiteralControl("px;text-align:center;overflow:hidden;float:left;font-size:80%;font-weight:bold;word-wrap:break-word;\">"));
				//image
				BrightCoveVideoData bvd = new BrightCoveVideoData();
				bvd.Tag = WrappedControlTag.ListItem;
				bvd.LinkTo = linkTo;
				// The inner box uses the unscaled width and height, so by default the image area
				// is exactly 120 × 90 inside the taller outer box.
				bvd.Attributes["style"] = string.Format("width:{0}px;height:{1}px;margin-bottom:4px;overflow:hidden;", this.GetIntValue("thumbnailWidth",120).ToString(),this.GetIntValue("thumbnailHeight",90).ToString());
				// The image itself is produced by BindThumbnailContent when this data control
				// binds its content template.
				bvd.ContentTemplate = new ItemTemplate(new ItemTemplate.DataBinder(BindThumbnailContent),new ItemTemplate.ChildControlCreator(CreateDefaultContentControls));
				control.Controls.Add(bvd);
				//rest of content
				AddVideoData(control,displayProperty,linkTo);
				control.Controls.Add(new LiteralControl("</div>"));
			}
			else
			{
				// Without thumbnails, each item's text is wrapped in its own li element.
				control.Controls.Add(new LiteralControl("<li>"));
				AddVideoData(control,displayProperty,linkTo);
				control.Controls.Add(new LiteralControl("</li>"));
			}
		}
		private void AddVideoData(Control control, string property, BrightCoveVideoLinkTo linkTarget)
		{
			// "None" matches case-insensitively and suppresses the text control entirely. It is
			// the same value that picks the smaller 1.25 height factor.
			if(property.ToLower().Equals("none"))
				return;

			BrightCoveVideoData bvd = new BrightCoveVideoData ();
			// The property name comes straight from the displayProperty setting, whose choices are
			// Name, ShortDescription and SourceURL.
			bvd.Property = property;
			bvd.LinkTo=linkTarget;
			control.Controls.Add(bvd);
		}

		/// <summary>
		/// This does nothing on purpose; it exists only because ItemTemplate takes a creator. All
		/// content is added by the binders.
		/// </summary>
		protected void CreateDefaultContentControls(Control control)
		{
			//nothing to do here...
		}
		protected void BindThumbnailContent(Control control, IDataItemContainer dataItemContainer)
		{
			// The image takes its size from the same settings and defaults as the boxes in
			// BindDefaultContent, and has no border so it fits the inner box exactly.
			BrightCoveVideoImage bvi = new BrightCoveVideoImage();
			bvi.Width = this.GetIntValue("thumbnailWidth",120);
			bvi.Height = this.GetIntValue("thumbnailHeight",90);
			bvi.BorderWidth = 0;
			control.Controls.Add(bvi);
		}
		#endregion

		#region Configuration



		public override string FragmentDescription
		{
			get
			{
				// The description comes from the shared configuration and is the same for every
				// instance.
				return BrightCoveConfiguration.Instance.FragmentDefaults.Description;
			}
		}

		public override string FragmentName
		{
			get
			{
				// The per-instance title is used when set; otherwise the configured default name.
				return GetStringValue("fragmentTitle", BrightCoveConfiguration.Instance.FragmentDefaults.Name);
			}
		}

		public override Telligent.DynamicConfiguration.Components.PropertyGroup[] GetPropertyGroups()
		{
			// Group keys, titles and order numbers set where each editor appears. Group 0 holds
			// content options and group 1 holds styling.
			PropertyGroup[] groups =
				new PropertyGroup[]
					{
						new PropertyGroup("options", ResourceManager.GetString("Options"), 1),
						new PropertyGroup("style", ResourceManager.GetString("Style"), 2)
					};
			groups[0].Properties.Add(
				new Telligent.DynamicConfiguration.Components.Property("fragmentTitle", "List Title", Telligent.DynamicConfiguration.Components.PropertyType.String, 0, BrightCoveConfiguration.Instance.FragmentDefaults.Name)
				);
			groups[0].Properties.Add(
				new Telligent.DynamicConfiguration.Components.Property("itemsInList", "Number of Items to Display", Telligent.DynamicConfiguration.Components.PropertyType.Int, 1, BrightCoveConfiguration.Instance.FragmentDefaults.ListSize.ToString())
				);
			
			groups[0].Properties.Add(
				new Telligent.DynamicConfiguration.Components.Property("showThumbnail", "Display with thumbnail?", Telligent.DynamicConfiguration.Components.PropertyType.Bool, 2, BrightCoveConfiguration.Instance.FragmentDefaults.ShowThumbnail.ToString())
				);
			// Choosing None hides the text and also shrinks the thumbnail box height in
			// BindDefaultContent.
			Telligent.DynamicConfiguration.Components.Property displayProperty = new Telligent.DynamicConfiguration.Components.Property("displayProperty", "Display Property", PropertyType.String, 3,"Name");
			displayProperty.SelectableValues.Add(new PropertyValue("Name","Video Name",1));
			displayProperty.SelectableValues.Add(new PropertyValue("ShortDescription","Short Description",2));
			displayProperty.SelectableValues.Add(new PropertyValue("SourceURL","Video Url",3));
			displayProperty.SelectableValues.Add(new PropertyValue("None","No Text",4));
			groups[0].Properties.Add(displayProperty);	
			// Values are stored as enum names so that Enum.Parse in BindDefaultContent can read
			// them back.
			Telligent.DynamicConfiguration.Components.Property linkTarget = new Telligent.DynamicConfiguration.Components.Property("linkTarget", "Display Item Link", PropertyType.String, 4,BrightCoveVideoLinkTo.Video.ToString());
			linkTarget.SelectableValues.Add(new PropertyValue(BrightCoveVideoLinkTo.Video.ToString(),"Video",1));
			linkTarget.SelectableValues.Add(new PropertyValue(BrightCoveVideoLinkTo.FlashDownload.ToString(),"Flash Download",2));
			linkTarget.SelectableValues.Add(new PropertyValue(BrightCoveVideoLinkTo.Link.ToString(),"Link",3));
			linkTarget.SelectableValues.Add(new PropertyValue(BrightCoveVideoLinkTo.Nothing.ToString(),"Nothing",4));
			groups[0].Properties.Add(linkTarget);

			// The sortOrder and sortBy values are enum names parsed back in AddContentControls.
			// Their defaults are the configured fragment defaults.
			Telligent.DynamicConfiguration.Components.Property sortOrder = new Telligent.DynamicConfiguration.Components.Property("sortOrder", "Sort Order", PropertyType.String, 5,BrightCoveConfiguration.Instance.FragmentDefaults.SortOrder.ToString());
			sortOrder.SelectableValues.Add(new PropertyValue(BCSortOrder.ASC.ToString(),"Ascending",1));
			sortOrder.SelectableValues.Add(new PropertyValue(BCSortOrder.DESC.ToString(),"Descending",2));
			groups[0].Properties.Add(sortOrder);

			Telligent.DynamicConfiguration.Components.Property sortBy = new Telligent.DynamicConfiguration.Components.Property("sortBy", "Sort By", PropertyType.String, 6,BrightCoveConfiguration.Instance.FragmentDefaults.SortBy.ToString());
			sortBy.SelectableValues.Add(new PropertyValue(BCSortByType.CREATION_DATE.ToString(),"Date Created",1));
			sortBy.SelectableValues.Add(new PropertyValue(BCSortByType.MODIFIED_DATE.ToString(),"Date Modified",2));
			sortBy.SelectableValues.Add(new PropertyValue(BCSortByType.PLAYS_TOTAL.ToString(),"Total Plays",3));
			sortBy.SelectableValues.Add(new PropertyValue(BCSortByType.PLAYS_TRAILING_WEEK.ToString(),"Plays Last 7 Days",4));
			sortBy.SelectableValues.Add(new PropertyValue(BCSortByType.PUBLISH_DATE.ToString(),"Date Published",5));
			groups[0].Properties.Add(sortBy);


			// These string defaults mirror the literal fallbacks in code: "CommonSidebarList", 120
			// and 90.
			groups[1].Properties.Add(
				new Telligent.DynamicConfiguration.Components.Property("listStyle", "List CSS Class", Telligent.DynamicConfiguration.Components.PropertyType.String, 1, "CommonSidebarList")
				);
			groups[1].Properties.Add(
				new Telligent.DynamicConfiguration.Components.Property("thumbnailWidth", "Thumbnail Width", Telligent.DynamicConfiguration.Components.PropertyType.Int, 2, "120")
				);
			groups[1].Properties.Add(
				new Telligent.DynamicConfiguration.Components.Property("thumbnailHeight", "Thumbnail Height", Telligent.DynamicConfiguration.Components.PropertyType.Int, 3, "90")
				);
			return groups;
		}

		#endregion
	}
}
