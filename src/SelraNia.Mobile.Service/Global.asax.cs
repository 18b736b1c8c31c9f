/*
 * Sets up the mobile service's web application: at start it hooks the app-domain
 * unhandled-exception event and registers two named handlers with DataHandler, and both that hook
 * and Application_Error write exceptions to the server log through the lazily cached Log property.
 */
using SelraNia.Common.Logging;
using SelraNia.Server.HttpHandlers.Dashboard;
using SelraNia.Server.HttpHandlers.Dashboard.Handlers;
using System;

namespace SelraNia.Mobile.Service
{
    public class Global : System.Web.HttpApplication
    {
        private static Log.InnerLog _Log;

        /// <summary>
        /// Caches SelraNia.Common.Logging.Log.ServerLog on first read; later reads reuse the cached
        /// instance.
        /// </summary>
        public static Log.InnerLog Log
        {
            get
            {
                if (_Log == null)
                {
                    _Log = SelraNia.Common.Logging.Log.ServerLog;
                }
                return _Log;
            }
        }

        protected void Application_Start(object sender, EventArgs e)
        {
            AppDomain.CurrentDomain.UnhandledException += LogUnhandledException;
            // Handlers are registered by name once per application start, before the first request
            // is served.
            DataHandler.Add("GetMobileSettings", new GetMobileSettingsHandler());
            DataHandler.Add("MobileLogin", new MobileLoginHandler());
        }

        private static void LogUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception)args.ExceptionObject;
            Log.Error(e.Message, e);
        }

        protected void Session_Start(object sender, EventArgs e)
        {
        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {
        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {
        }

        protected void Application_Error(object sender, EventArgs e)
        {
            Exception ex = Server.GetLastError();
            Log.Error(ex.Message, ex);
            // Clearing the error after logging stops ASP.NET's default error handling for this
            // request.
            Server.ClearError();
        }

        protected void Session_End(object sender, EventArgs e)
        {
        }

        protected void Application_End(object sender, EventArgs e)
        {
        }
    }
}
