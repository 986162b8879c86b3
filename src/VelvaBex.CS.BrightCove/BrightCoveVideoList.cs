/*
 * A templated list control that fetches videos lazily from BrightCoveVideos according to its
 * attached BrightCoveVideoQuery. It caches the fetched list and, when the query has a pager, feeds
 * the pager the index, size and total. Assigning a list to DataSource switches off implicit
 * fetching. FlagForDataBinding sets DataSource to null, which clears the cache and restores
 * implicit mode, so the next read fetches again. Page changes force a refetch only in implicit
 * mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using CommunityServer.Controls;
using CommunityServer.Components;
using CommunityServer.Configuration;

namespace VelvaBex.CS.BrightCove.Controls
{
	public class BrightCoveVideoList : PreTemplatedListBase
	{
		/// <summary>
		/// True until a List&lt;BrightCoveVideo&gt; is assigned explicitly. It decides whether
		/// pager events trigger a refetch.
		/// </summary>
		private bool _isImplicitDataSource = true;
		private BrightCoveVideoQuery _queryOverrides;
        private List<BrightCoveVideo> _videos;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Description("Overrides from the default implicit query")]
        [DefaultValue((string)null)]
        [Browsable(false)]
		public virtual BrightCoveVideoQuery QueryOverrides
		{
			get
			{
				return _queryOverrides;
			}
			set
			{
				// The previous query is removed before the new one is added, so swapping queries
				// does not leave the old one among the children.
				if(_queryOverrides != null)
				{
					this.Controls.Remove(_queryOverrides);
				}
				_queryOverrides = value;
				if(_queryOverrides != null)
				{
					this.Controls.Add(_queryOverrides);
				}
			}
		}

		protected override void AddPropertyControls(bool dataBinding)
		{
			if(this.QueryOverrides != null)
			this.Controls.Add(QueryOverrides);

			base.AddPropertyControls (dataBinding);
		}


		public override object DataSource
		{
			get
			{
				// The service is called only while the cache is empty. Later reads return the same
				// list until DataSource is set to null.
				if(_videos == null)
				{
					//we need to go get some stuff
					BrightCoveResultSet<BrightCoveVideo> videos = new BrightCoveResultSet<BrightCoveVideo>();
					BrightCoveVideoQuery query = new BrightCoveVideoQuery ();
					
					if(QueryOverrides != null)
					{
						// The overrides replace the default query object. Only the All search
						// passes Fields; the other types pass null for fields, and Related also
						// ignores sorting.
						query = QueryOverrides; //get the user selected overrides
						switch(QueryOverrides.QueryType)
						{
							case BrightCoveVideoQueryType.All:
								//perform a search for all videos using the bright cove service
								videos = BrightCoveVideos.FindAllVideos(query.PageSize,query.PageIndex,query.SortBy,query.SortOrder, query.Fields);
								break;
							case BrightCoveVideoQueryType.Campaign:
								videos = BrightCoveVideos.FindVideosByCampaignId(query.CampaignID,query.PageSize,query.PageIndex,query.SortBy,query.SortOrder,null);
								break;
							case BrightCoveVideoQueryType.Related:
								videos = BrightCoveVideos.FindRelatedVideos(query.VideoID,query.PageSize, query.PageIndex,null);
								break;
							case BrightCoveVideoQueryType.Text:
								videos = BrightCoveVideos.FindVideosByText(query.SearchText,query.PageSize,query.PageIndex,query.SortBy,query.SortOrder,null);
								break;
							case BrightCoveVideoQueryType.User:
								videos = BrightCoveVideos.FindVideosByUserId(query.UserID,query.PageSize,query.PageIndex,query.SortBy,query.SortOrder,null);
								break;
							// An unlisted QueryType leaves videos as the empty result set created
							// above.
							default:
								break;
						}
						
					}
					else
					{
						//perform a search for all videos using the bright cove service
						videos = BrightCoveVideos.FindAllVideos(-1,-1,BCSortByType.PUBLISH_DATE,BCSortOrder.ASC,query.Fields);
					}
					if(QueryOverrides != null && QueryOverrides.Pager != null)
					{	

						// The pager is given the same index and size used for the fetch, plus the
						// total reported by the service.
						QueryOverrides.Pager.PageIndex = query.PageIndex;
						QueryOverrides.Pager.PageSize = query.PageSize;
						QueryOverrides.Pager.TotalRecords = videos.TotalRecords;

						// The handler is attached each time a fetch happens with a pager.
						QueryOverrides.Pager.OnPageIndexChanged  += new PagerEventHandler(this.PageIndexChanged);

						QueryOverrides.Pager.DataBind();
					}
					_videos = videos.Items;
                    
				}
				return _videos;
			}
			set
			{
				if(value is List<BrightCoveVideo> )
				{
					// An explicit list becomes the cache directly, and the list is marked for
					// rebinding.
					_videos = value as List<BrightCoveVideo>;
					_isImplicitDataSource = false;
					RequiresDataBinding = true;
					OnDataPropertyChanged();
				}
				else if(value == null)
				{
					// Null clears the cache and restores implicit fetching, so the next get goes
					// back to the service.
					_videos = null;
					_isImplicitDataSource = true;
					OnDataPropertyChanged();
					RequiresDataBinding = true;
				}
				else throw new InvalidCastException("DataSource must be a valid List<BrightCoveVideo> object");
			}
		}
		public override void FlagForDataBinding()
		{
			// Resetting DataSource also drops any explicitly assigned list and returns to implicit
			// fetching.
			this.DataSource = null;

			base.FlagForDataBinding();
		}

		protected void PageIndexChanged(IPager sender, PagerEventArgs e)
		{
			if (_isImplicitDataSource)
				FlagForDataBinding();
		}

		protected override void BindDefaultItemContent(ListItemTemplateListItem listItem, IDataItemContainer dataItemContainer)
		{
			// Items that are not BrightCoveVideo are skipped. Each video is shown by its name,
			// linking to the video.
			BrightCoveVideo video = dataItemContainer.DataItem as BrightCoveVideo;
			if(video != null)
			{

				BrightCoveVideoData bvData = new BrightCoveVideoData();
				bvData.DataSource = video;
				bvData.Text=video.name;
				bvData.LinkTo=BrightCoveVideoLinkTo.Video;
				listItem.Controls.Add(bvData);
			}
		}
	}
}
