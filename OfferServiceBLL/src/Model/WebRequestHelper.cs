/*
 * Performs HTTP calls through System.Net requests. GetResponse sends a GET and returns the body
 * text. SendWebRequest has CreateWebRequest build the URL and set the timeout, verb, installid
 * header and optional JSON body. It then reads the reply through GetDataFromWebResponse, which
 * keeps the raw JSON next to a SimpleJson-deserialized object. Network and parsing exceptions are
 * not caught here.
 */
#region Using Directives

using System.IO;
using System.Net;
using System.Text;

using Shared.Common.Utilities;
using Shared.Common.Utilities.JsonComponent;

using WebResponse = System.Net.WebResponse;

#endregion

namespace OfferServiceBLL.Model
{
    using OfferServiceBLL.Interfaces;

    public class WebRequestHelper : IWebRequestHelper
    {
        /// <summary>
        /// ToString of these names becomes the HTTP verb text in CreateWebRequest, so renaming a
        /// member changes the verb that is sent.
        /// </summary>
        public enum Method
        {
            GET,

            POST,

            PUT
        }

        /// <summary>
        /// The nested using blocks dispose the reader, stream and response in turn. A non-success
        /// status makes HttpWebRequest.GetResponse throw WebException instead of returning.
        /// </summary>
        public string GetResponse(string url)
        {
            var webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.Method = "GET";
            using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
            {
                using (Stream responseStream = webResponse.GetResponseStream())
                {
                    using (var reader = new StreamReader(responseStream))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }

        public Shared.Common.Utilities.WebResponse<T> SendWebRequest<T>(string hostUri, string controllerRoute,
                                                                        Method method, string methodName, string urlParams,
                                                                        int? timeOut, string installid, object content = null)
        {
            var webResponse = new Shared.Common.Utilities.WebResponse<T>();
            WebRequest webRequest = CreateWebRequest(hostUri, controllerRoute, method, methodName, urlParams, timeOut, installid, content);
            var req = webRequest as HttpWebRequest;
            // The status code is recorded only for HTTP requests whose response is an
            // HttpWebResponse; otherwise ResponseStatusCode keeps its default.
            if (req != null)
            {
                if (req.GetResponse() is HttpWebResponse resp)
                {
                    webResponse.ResponseStatusCode = resp.StatusCode;
                }
            }

            using (WebResponse response = webRequest.GetResponse())
            {
                webResponse.WebData = this.GetDataFromWebResponse<T>(response);
            }

            return webResponse;
        }

        private WebRequest CreateWebRequest(string hostUri, string controllerRoute, Method method, string methodName, string urlParams, int? timeOut,
                                            string installid, object content = null)
        {
            // For example, host H, route r, method name m and params p give H/r/m/?p. urlParams is
            // inserted as given, with no encoding.
            WebRequest webRequest = WebRequest.Create(string.Format("{0}/{1}/{2}/?{3}", hostUri, controllerRoute, methodName, urlParams));
            if (timeOut.HasValue)
            {
                // The timeout is in milliseconds; when null, the request keeps the framework
                // default.
                webRequest.Timeout = timeOut.Value;
            }

            webRequest.Method = method.ToString();
            // Headers can no longer be set once the body is being written.
            webRequest.Headers.Add("installid", installid);
            // A body is written only when content is given. HttpWebRequest rejects a body on GET,
            // so content belongs with POST or PUT.
            if (content != null)
            {
                webRequest.ContentType = "application/json;charset=utf-8";

                // Disposing the writer flushes the JSON into the request stream before the request
                // is returned.
                using (var streamWriter = new StreamWriter(webRequest.GetRequestStream()))
                {
                    string json = SimpleJson.SerializeDynamic(content);
                    streamWriter.Write(json);
                }
            }

            return webRequest;
        }

        private WebData<T> GetDataFromWebResponse<T>(WebResponse response)
        {
            var webData = new WebData<T>();
            using (Stream responseStream = response.GetResponseStream())
            {
                using (var reader = new StreamReader(responseStream))
                {
                    const int BufferSize = 256;
                    var buffer = new char[BufferSize];
                    var sb = new StringBuilder();
                    // Reads in 256-character chunks until Read returns 0. A 600-character body is
                    // read as 256, 256 and 88, then 0.
                    int read = reader.Read(buffer, 0, BufferSize);
                    while (read > 0)
                    {
                        sb.Append(buffer, 0, read);
                        read = reader.Read(buffer, 0, BufferSize);
                    }

                    webData.Json = sb.ToString();
                    // If deserialization into T throws, the exception escapes and no WebData is
                    // returned.
                    webData.Data = SimpleJson.DeserializeObject<T>(sb.ToString());
                }
            }

            return webData;
        }
    }
}
