/*
 * Turns one JSON object from a Brightcove API response into a BrightCoveVideo.
 * BrightCoveObjectBase supplies the millisecond timestamp conversion and the Populate and Type
 * contract. BrightCoveVideo walks the reader token by token, storing known properties in its
 * fields and skipping the rest. GetMultipleVideos and GetSingleVideo in BrightCoveVideos call the
 * reader constructor with the reader on the object's StartObject token. They rely on Populate
 * leaving the reader on the token after the matching EndObject, so the next array item or EndArray
 * can be examined.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;
using CommunityServer.Components;

namespace VelvaBex.CS.BrightCove
{
    #region BrightCoveObjectBase class
    /// <summary>
    /// Shared base for parsed Brightcove objects; subclasses supply Populate to read one JSON
    /// object and a Type tag naming what they are.
    /// </summary>
    public abstract class BrightCoveObjectBase : IBrightCoveObject
    {
        /// <summary>
        /// This is a support method for converting unix time to a DateTime object.
        /// Brightcove simplifies many date expressions into unix time, a single numeric
        /// expression that can support any date.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected DateTime DateFromUnix(object value)
        {
            // The value is parsed from its text form, so it must be a whole number; a null value
            // throws when ToString is called on it.
            long milliseconds = long.Parse(value.ToString());
            // Integer division drops the milliseconds before conversion: 1500 becomes 1 second and
            // 999 becomes 0.
            double seconds = milliseconds / 1000;
            // The base DateTime has no time zone kind set, so the result is an unspecified-kind
            // time counted from the start of the Unix epoch.
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            return dt.AddSeconds(seconds);
        }

        #region IBrightCoveObject Members

        public abstract void Populate(JsonReader reader);
        public abstract BrightCoveObjectType Type { get; }

        #endregion
    }
    #endregion

    #region BrightCoveVideo class
    /// <summary>
    /// Brightcove video objects.
    /// 
    /// </summary>
    public class BrightCoveVideo : BrightCoveObjectBase
    {
        #region Private Members
        private string _name;
        private string _shortDescription;
        private string _longDescription;
        private string _linkUrl;
        private string _linkText;

        private List<string> _tags;

        private string _videoStillUrl;
        private string _thumbnailUrl;
        private string _referenceId;
        private long _id;

        private DateTime _creationDate;
        private DateTime _publishedDate;
        private DateTime _lastModifiedDate;

        private long _length;
        private int _playsTotal;
        private int _playsTrailingWeek;
        private BCVideoEconomics _econ;

        private Stream _video;
        
        private string _flvUrl;
       
        #endregion
        #region Public Properties

        public long id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string shortDescription
        {
            get { return _shortDescription; }
            set { _shortDescription = value; }
        }

        public string longDescription
        {
            get { return _longDescription; }
            set { _longDescription = value; }
        }

        public DateTime creationDate
        {
            get { return _creationDate; }
        }

        public DateTime publishedDate
        {
            get { return _publishedDate; }
        }

        public DateTime lastModifiedDate
        {
            get { return _lastModifiedDate; }
        }

        public string linkURL
        {
            get { return _linkUrl; }
            set { _linkUrl = value; }
        }

        public string linkText
        {
            get { return _linkText; }
            set { _linkText = value; }
        }

        public String SourceURL
        {
            // Fills VideoLinkFormat with the configured default player id in slot 0 and this
            // video's id in slot 1.
            get { return string.Format(BrightCoveConfiguration.Instance.VideoLinkFormat, BrightCoveConfiguration.Instance.DefaultPlayerID, this.id); }
        }

        /// <summary>
        /// Public field that Populate clears and refills whenever a tags property is read; a video
        /// built without tags keeps an empty list.
        /// </summary>
        public List<string> tags = new List<string>();

        public string videoStillURL
        {
            get { return _videoStillUrl; }
        }

        public string thumbnailURL
        {
            get { return _thumbnailUrl; }
        }

        public string referenceId
        {
            get { return _referenceId; }
            set { _referenceId = value; }
        }

        public long length
        {
            get { return _length; }
        }

        public BCVideoEconomics Economics
        {
            get { return _econ; }
            set { _econ = value; }
        }

        public string FlashDownloadURL
        {
            get { return _flvUrl; }
        }

        public int playsTotal
        {
            get { return _playsTotal; }
        }

        public int playsTrailingWeek
        {
            get { return _playsTrailingWeek; }
        }
        #endregion
		#region Constructor
        public BrightCoveVideo()
        {
            
        }

        /// <summary>
        /// The reader must be positioned on the object's StartObject token when this is called;
        /// Populate consumes the whole object.
        /// </summary>
        public BrightCoveVideo(JsonReader reader)
        {
            Populate(reader);
        }
		#endregion
        #region Public Methods
        public override void Populate(JsonReader reader)
        {
            // Moves from StartObject onto the first property name, or onto EndObject for an empty
            // object, which ends the loop at once.
            reader.Read();
            while (reader.TokenType != JsonToken.EndObject)
            {
                // Each case reads once to reach the property's value. The shared Read at the
                // bottom of the loop then moves to the next property name, so every case must
                // leave the reader on the last token of its value.
                if (reader.TokenType == JsonToken.PropertyName)
                {
                    switch (reader.Value.ToString())
                    {
                        case "error":
                            reader.Read();
                            // An error property is logged rather than thrown, and parsing
                            // continues with any later properties of the same object.
                            EventLogs.Write(string.Format("Error: {0}", reader.Value), "BrightCove", -80000, EventType.Error);
                            break;
                        case "id":
                            reader.Read();
                            // The unboxing casts on id and length rely on the reader returning
                            // integer tokens as boxed Int64; a value of any other type throws
                            // InvalidCastException.
                            _id = (long)reader.Value;
                            break;
                        case "name":
                            reader.Read();
                            name = (string)reader.Value;
                            break;
                        case "shortDescription":
                            reader.Read();
                            shortDescription = (string)reader.Value;
                            break;
                        case "longDescription":
                            reader.Read();
                            longDescription = (string)reader.Value;
                            break;
                        case "creationDate":
                            reader.Read();
                            _creationDate = DateFromUnix(reader.Value);
                            break;
                        case "publishedDate":
                            reader.Read();
                            _publishedDate = DateFromUnix(reader.Value);
                            break;
                        case "lastModifiedDate":
                            reader.Read();
                            _lastModifiedDate = DateFromUnix(reader.Value);
                            break;
                        case "linkURL":
                            reader.Read();
                            linkURL = (string)reader.Value;
                            break;
                        case "linkText":
                            reader.Read();
                            linkText = (string)reader.Value;
                            break;
                        case "tags":
                            reader.Read();
                            tags.Clear();
                            // Starting on StartArray, each Read takes the next element, and string
                            // or number elements are added as text. The closing EndArray has a
                            // null value, so nothing is added for it. An empty array reads once
                            // and stops.
                            while (reader.TokenType != JsonToken.EndArray)
                            {
                                reader.Read();
                                if (reader.Value != null)
                                    tags.Add(reader.Value.ToString());
                            }
                            break;
                        case "videoStillURL":
                            reader.Read();
                            _videoStillUrl = (string)reader.Value;
                            break;
                        case "thumbnailURL":
                            reader.Read();
                            _thumbnailUrl = (string)reader.Value;
                            break;
                        case "referenceId":
                            reader.Read();
                            referenceId = (string)reader.Value;
                            break;
                        case "length":
                            reader.Read();
                            _length = (long)reader.Value;
                            break;
                        case "economics":
                            reader.Read();
                            // The value's text must be a member name of BCVideoEconomics;
                            // otherwise Enum.Parse throws and population of the whole video fails.
                            Economics = (BCVideoEconomics)Enum.Parse(typeof(BCVideoEconomics), reader.Value.ToString());
                            break;
                        case "playsTotal":
                            reader.Read();
                            int intplaysTotal;

                            // A null or non-numeric count leaves the field at its previous value,
                            // which is 0 for a new object; the text 12 sets it to 12.
                            if (reader.Value == null)
                                break;

                            if (!int.TryParse(reader.Value.ToString(), out intplaysTotal))
                                break;

                            _playsTotal = intplaysTotal;

                            break;
                        case "playsTrailingWeek":
                            reader.Read();
                            int intplaysTrailingWeek;
                            if (reader.Value == null)
                                break;

                            if (!int.TryParse(reader.Value.ToString(), out intplaysTrailingWeek))
                                break;
                            _playsTrailingWeek = intplaysTrailingWeek;
                            break;
                        case "FLVURL":
                            reader.Read();
                            if (reader.Value == null)
                                break;

                            _flvUrl = reader.Value.ToString();
                            break;
                        case "FLVFullLength":
                            reader.Read();
                            // The full-length rendition object is not kept; reading stops on its
                            // first EndObject, which the bottom Read then steps past.
                            while (reader.TokenType != JsonToken.EndObject)
                                reader.Read();
                            break;
                        case "renditions":
                            reader.Read();
                            // Renditions are not kept; reading stops on the first EndArray token
                            // reached.
                            while (reader.TokenType != JsonToken.EndArray)
                                reader.Read();
                            break;
                        default:
                            // For unknown properties, Skip jumps over a nested object or array to
                            // its closing token and does nothing for a plain value. Either way the
                            // reader is left where the bottom Read expects it.
                            reader.Read();
                            reader.Skip();
                            break;
                    }
                }
                reader.Read();
            }
            // Steps past this object's EndObject, so GetMultipleVideos sees either the next
            // StartObject or the array's EndArray.
            reader.Read();

        }
        #endregion

        #region IBrightCoveObject Members

        public override BrightCoveObjectType Type
        {
            get { return BrightCoveObjectType.Video; }
        }

        #endregion
    }
    #endregion
}
