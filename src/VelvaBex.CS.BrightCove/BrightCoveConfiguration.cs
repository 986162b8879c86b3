/*
 * Exposes the "BrightCoveAPI" section of the application configuration as one lazily loaded,
 * shared instance, with typed accessors for API tokens, service and link addresses, player size,
 * cache length and video list fragment defaults. Instance loads the section at most once under a
 * lock, and later reads reuse that object. Several string settings substitute a built-in value
 * when the configured text is empty. Numeric settings rely on DefaultValue in their attributes
 * instead.
 */
using System.Configuration;

namespace VelvaBex.CS.BrightCove
{
	public class BrightCoveConfiguration : ConfigurationSection
	{
		/// <summary>
		/// Marked volatile so the unlocked null check in Instance sees a fully published reference
		/// written by another thread.
		/// </summary>
		private static volatile BrightCoveConfiguration _instance;
		private static object syncRoot = new object();

		public static BrightCoveConfiguration Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (syncRoot)
					{
						// Rechecked inside the lock so two threads that both saw null load the
						// section only once; if the section is missing or of another type, the
						// cast gives null and the next read tries again.
						if (_instance == null)
						{	_instance = ConfigurationManager.GetSection("BrightCoveAPI") as BrightCoveConfiguration;}
					}
				}
				return _instance;
			}
		}

		[ConfigurationProperty("ReadToken", IsRequired = true)]
		public string ReadToken
		{
			get { return (string)base["ReadToken"]; }
		}

		[ConfigurationProperty("WriteToken", IsRequired = false)]
		public string WriteToken
		{
			get { return (string)base["WriteToken"]; }
		}

		[ConfigurationProperty("ServiceURL", IsRequired = false)]
		public string ServiceURL
		{
			// An empty setting falls back to the built-in library service address.
			get { return string.IsNullOrEmpty(base["ServiceURL"].ToString())?"http://api.brightcove.com/services/library":(string)base["ServiceURL"]; }
		}

		[ConfigurationProperty("ResourceFile", IsRequired = false)]
		public string ResourceFileName
		{
			get { return string.IsNullOrEmpty(base["ResourceFile"].ToString())?"Resources.xml":(string)base["ResourceFile"]; }
		}

		[ConfigurationProperty("ScriptResourceName", IsRequired = false)]
		public string ScriptResourceName
		{
			get { return (string)base["ScriptResourceName"]; }
		}

		[ConfigurationProperty("DefaultPlayerHeight", IsRequired = false,DefaultValue=326)]
		public int DefaultPlayerHeight
		{
			get { return (int)base["DefaultPlayerHeight"]; }
		}

		[ConfigurationProperty("DefaultPlayerWidth", IsRequired = false, DefaultValue = 400)]
		public int DefaultPlayerWidth
		{
			get { return (int)base["DefaultPlayerWidth"]; }
		}

		[ConfigurationProperty("VideoLinkFormat", IsRequired = false)]
		public string VideoLinkFormat
		{
			// The format carries two placeholders, {0} and {1}, to be filled with string.Format.
			get { return string.IsNullOrEmpty(base["VideoLinkFormat"].ToString())?"http://link.brightcove.com/services/player/bcpid{0}?bctid={1}":(string)base["VideoLinkFormat"]; }
		}

		[ConfigurationProperty("DefaultPlayerID", IsRequired = false)]
		public long DefaultPlayerID
		{
			get { return (long)base["DefaultPlayerID"]; }
		}

		[ConfigurationProperty("FindVideoRegularExpression", IsRequired = false)]
		public string FindVideoRegularExpression
		{
			// An empty setting falls back to the pattern text of
			// RegularExpressions.BrightCoveRegex.
			get { return string.IsNullOrEmpty(base["FindVideoRegularExpression"].ToString())?RegularExpressions.BrightCoveRegex.ToString():(string)base["FindVideoRegularExpression"]; }
		}

		[ConfigurationProperty("CacheLength", IsRequired = false, DefaultValue = 900)]
		public int CacheLength
		{
			get { return (int)base["CacheLength"]; }
		}

		/// <summary>
		/// The attribute name must be spelled exactly this way in the configuration file for the
		/// element to be read.
		/// </summary>
		[ConfigurationProperty("VideoFragementDefaults",IsRequired=false)]
		public BrightCoveVideoFragmentConfiguration FragmentDefaults
		{
			get {return base["VideoFragementDefaults"] as BrightCoveVideoFragmentConfiguration; }
		}
	}
}
