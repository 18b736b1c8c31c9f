/*
 * Sets the thread's principal from the Basic Authorization header, taking the headers from the
 * given or current HTTP context, or else from the current WCF message.
 */
using System;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
using System.Web;

namespace SelraNia.Server.Utilities
{
	public static class HttpContextUtils
	{
		public static void SetHttpContextDataToCurrentThread(HttpContext context)
		{
			string header = ((context ?? HttpContext.Current)?.Request.Headers ?? ((HttpRequestMessageProperty)OperationContext.Current.IncomingMessageProperties[HttpRequestMessageProperty.Name]).Headers)["Authorization"];
			// Skips the six-character "Basic " prefix, decodes the Base64 user:password pair and
			// keeps the part before the first colon, so "ann:ann-pass" gives "ann".
			string name = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(':')[0];
			Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity(name), null);
		}
	}
}
