/*
 * Serves JSON over plain HTTP by dispatching on the request's method parameter to a handler
 * registered under that name. ProcessRequest first puts the caller's Basic-auth user on the
 * thread, so handlers can resolve the current principal, and then serializes whatever the handler
 * returns.
 */
using SelraNia.Mobile.Data;
using SelraNia.Server.Utilities;
using SelraNia.Shared.Web.Common.Helpers;
using System.Collections.Generic;
using System.Web;

namespace SelraNia.Server.HttpHandlers.Dashboard
{
	public abstract class BaseDataHandler
	{
		public abstract object Handle(HttpContext context);
	}

	public class DataHandler : IHttpHandler
	{
		/// <summary>
		/// Static, so registrations made through Add are shared by every DataHandler instance; Add
		/// replaces any handler already registered under the same name.
		/// </summary>
		private static Dictionary<string, BaseDataHandler> _Handlers = new Dictionary<string, BaseDataHandler>();

		public bool IsReusable => true;

		public static void Add(string name, BaseDataHandler handler) => _Handlers[name] = handler;

		public void ProcessRequest(HttpContext context)
		{
			HttpContextUtils.SetHttpContextDataToCurrentThread(context);
			context.Response.ContentType = "application/json";
			// A method name that was never registered makes the dictionary lookup throw before any
			// response body is written.
			context.Response.Write(JSONHelper.ToJSON(_Handlers[context.Request["method"]].Handle(context)));
		}
	}
}

namespace SelraNia.Server.HttpHandlers.Dashboard.Handlers
{
	public class MobileLoginHandler : BaseDataHandler
	{
		public override object Handle(HttpContext context) => MobileModal.Modal.GetPrincipal();
	}

	public class GetMobileSettingsHandler : BaseDataHandler
	{
		public override object Handle(HttpContext context) => MobileModal.Modal.GetSettings(MobileModal.Modal.GetPrincipal().PrincipalID, false);
	}
}
