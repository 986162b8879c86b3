/*
 * Builds a GET URL from the configured service address and the given parameters, sends it, and
 * returns a JSON reader over the response body. The response stream stays open under the returned
 * reader.
 */
using System.Net;
using System.IO;
using Newtonsoft.Json;
using System.Web;
using System.Collections.Generic;


namespace VelvaBex.CS.BrightCove
{
	public class BrightCoveRequest
	{
		HttpWebRequest webRequest;
		public JsonReader Execute(Dictionary<string, string> reqParams)
		{
			string url = BrightCoveConfiguration.Instance.ServiceURL + "?";
			int i = 0;
			foreach(string key in reqParams.Keys)
			{
				if(i > 0)
					url += "&";

				// Only values are URL-encoded and keys go in as given. For example, key a with
				// value "x y" becomes a=x+y.
				url += string.Format("{0}={1}", key,HttpUtility.UrlEncode(reqParams[key]));

				i++;
			}
			webRequest = WebRequest.Create(url) as HttpWebRequest;
			HttpWebResponse response = webRequest.GetResponse() as HttpWebResponse;

			TextReader reader = new StreamReader(response.GetResponseStream());
			return new JsonTextReader(reader);
		}
	}
}
