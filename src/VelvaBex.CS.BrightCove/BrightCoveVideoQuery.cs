/*
 * Holds the search settings for BrightCoveVideoList in ViewState so they survive postbacks.
 * Getters fill in defaults when a setting is unset: ASC, PUBLISH_DATE, All, 0 for the ids and
 * empty for the text values. Fields and UserID have no default and return null. A VideoID can also
 * come from a template: CreateChildControls instantiates it, then GetVideoIdTemplateValue binds
 * and renders it to text and parses a long from it. It also stores arbitrary string attributes.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using VelvaBex.CS.BrightCove;
using CommunityServer.Controls;
using CommunityServer.Components;
using CommunityServer.Configuration;
using CommunityServer;
using IO = System.IO;

namespace VelvaBex.CS.BrightCove.Controls
{
	public class BrightCoveVideoQuery : QueryOverrideBase, IAttributeAccessor
	{
		/// <summary>
		/// Filled only by the ReferenceIds setter and not rebuilt from view state after a postback.
		/// </summary>
		private string[] _referenceIds;
		private ITemplate _videoIdTemplate;
		private Control templateWrapper;

		private NameValueCollection _attributes;

		/// <summary>
		/// The list reads the properties directly, so nothing is applied here.
		/// </summary>
		public override void ApplyQueryOverrides(object query)
		{
			//not used here
		}



		/// <summary>
		/// Gets or sets the sort order.
		/// </summary>
		public BCSortOrder SortOrder
		{
			get 
			{
				object o = ViewState["SortOrder"];
				if(o != null)
				{
					return (BCSortOrder)o;
				}

				return BCSortOrder.ASC;
			}
			set
			{
				ViewState["SortOrder"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the field to sort by.
		/// </summary>
		public BCSortByType SortBy
		{
			get 
			{
				object o = ViewState["SortBy"];
				if(o != null)
				{
					return (BCSortByType)o;
				}

				return BCSortByType.PUBLISH_DATE;
			}
			set
			{
				ViewState["SortBy"] = value;
			}
		}
		/// <summary>
		/// Specifies which fields to retrieve
		/// </summary>
		public List<string> Fields
		{
			get
			{
				// Returns null when never set; no empty list is created.
				return (List<string>)ViewState["Fields"];
			}
			set
			{
				ViewState["Fields"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the search text.
		/// </summary>
		public string SearchText
		{
			get
			{
				return (string)ViewState["SearchText"] ?? string.Empty;
			}
			set
			{
				ViewState["SearchText"] = value;
			}
		}
		/// <summary>
		/// Gets or sets the reference ids to query
		/// </summary>
		public string ReferenceIds
		{
			get
			{
				return (string)ViewState["ReferenceIds"] ?? string.Empty;
			}
			set
			{
				// Null or empty is stored as "" with an empty array. For example, "a,b" splits
				// into "a" and "b" with no trimming, so "a, b" yields " b".
				if(string.IsNullOrEmpty(value))
				{
					ViewState["ReferenceIds"] = "";
					_referenceIds = new string[0];
				}
				else
				{
					ViewState["ReferenceIds"] = value;
					_referenceIds = value.Split(new char[]{','});
				}
			}
		}
		public string UserID
		{
			get
			{
				return (string)ViewState["UserID"];
			}
			set
			{
				ViewState["UserID"] = value;
			}
		}
		public long CampaignID
		{
			get
			{
				// Unset reads as 0. The unboxing cast expects a boxed long, which the setter
				// always stores.
				return (long)(ViewState["CampaignID"] ?? 0L);
			}
			set
			{
				ViewState["CampaignID"] = value;
			}
		}

		public long VideoID
		{
			get
			{
				return (long)(ViewState["VideoID"] ?? 0L);
			}
			set
			{
				ViewState["VideoID"] = value;
			}
		}

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DefaultValue((string)null)]
        [Browsable(false)]
		public ITemplate VideoIDTemplate
		{
			get
			{
				return _videoIdTemplate;
			}
			set
			{
				_videoIdTemplate = value;
			}
		}

		/// <summary>
		/// Gets or sets the search type, which defines which client method will be used
		/// </summary>
		public BrightCoveVideoQueryType QueryType
		{
			get
			{
				object o = ViewState["QueryType"];
				if(o != null)
				{
					return (BrightCoveVideoQueryType)o;
				}

				return BrightCoveVideoQueryType.All;
			}
			set
			{
				ViewState["QueryType"] = value;
			}
		}

		protected override void CreateChildControls()
		{
			// The base children are created first; the template wrapper is then appended after
			// them.
			base.CreateChildControls();

			// if present, handle template content for VideoID specification
			if( _videoIdTemplate != null )
			{
				templateWrapper = new Control();
				this.Controls.Add( templateWrapper );
				_videoIdTemplate.InstantiateIn(templateWrapper);

				// VideoID is derived as soon as the template exists, so it is set before the list
				// fetches.
				GetVideoIdTemplateValue();
			}
		}

		protected virtual void GetVideoIdTemplateValue()
		{
			if( templateWrapper != null )
			{
				IO.StringWriter tw = new IO.StringWriter();
				HtmlTextWriter w = new HtmlTextWriter(tw);

				// DataBind comes before RenderControl so that binding expressions in the template
				// have produced their text when it is rendered.
				templateWrapper.DataBind();
				templateWrapper.RenderControl(w);

				w.Flush();
                
				string idValue;
				long id;
				idValue = tw.ToString().Trim();

				// Only text that parses as a long replaces VideoID; otherwise the previous value
				// stays. For example, " 12345 " trims to 12345, while "abc" is ignored.
				if( !string.IsNullOrEmpty(idValue) && long.TryParse(idValue, out id) )
				{
					VideoID = id;
				}
			}
		}

		#region IAttributeAccessor Members

		public string GetAttribute(string key)
		{
			// A key that is absent returns null from the NameValueCollection.
			return Attributes[key];
		}

		public void SetAttribute(string key, string value)
		{
			Attributes[key] = value;
		}

		#endregion

		protected NameValueCollection Attributes
		{
			get
			{
				// The collection is created on first access, so reads and writes never see null.
				if(this._attributes == null)
				{
					this._attributes = new NameValueCollection();
				}
				return this._attributes;
			}
		}
	}
}
