using System;
using System.Timers;
using System.Web;
using Newtonsoft.Json;

namespace VelvaBex.CS.BrightCove
{
    /// <summary>
    /// Enumeration of bright cove supported object types
    /// </summary>
    public enum BrightCoveObjectType
    {
        /// <summary>
        /// Video object
        /// </summary>
        Video,

        /// <summary>
        /// Playlist object
        /// </summary>
        Playlist,
    };

    /// <summary>
    /// Interface to be implemented by all bright cove object types, such as video or play list.
    /// </summary>
    public interface IBrightCoveObject
    {
        /// <summary>
        /// Type of this object.
        /// </summary>
        BrightCoveObjectType Type { get; }

        /// <summary>
        /// Populates this object from the given JSON reader.
        /// </summary>
        /// <param name="reader"></param>
        void Populate(JsonReader reader);
    }
}
