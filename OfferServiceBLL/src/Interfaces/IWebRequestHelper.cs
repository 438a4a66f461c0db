/*
 * Abstracts HTTP access: a plain fetch that returns the body text, and a typed call that builds a
 * route-based URL, sends optional content and returns the deserialized reply.
 */
#region Using Directives

using OfferServiceBLL.Model;

using Shared.Common.Utilities;

#endregion

namespace OfferServiceBLL.Interfaces
{
    public interface IWebRequestHelper
    {
        string GetResponse(string url);

        Shared.Common.Utilities.WebResponse<T> SendWebRequest<T>(string hostUri, string controllerRoute, WebRequestHelper.Method method,
                        string methodName, string urlParams, int? timeOut, string installid, object content = null);
    }
}
