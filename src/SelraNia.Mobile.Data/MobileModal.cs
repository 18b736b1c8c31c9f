/*
 * Serves mobile login, settings and log upload from the shared in-memory server data, resolving
 * the caller through ServerData's current principal.
 */
using SelraNia.Mobile.Common.Entities;
using SelraNia.Server.Data;
using SelraNia.Shared.Web.Common.Entities;
using System;
using System.IO;
using System.Web;

namespace SelraNia.Mobile.Data
{
	public class MobileModal
	{
		public static MobileModal Modal = new MobileModal();

		public PrincipalItem GetPrincipal() => ServerData.Data.CurrentPrincipal;

		/// <summary>
		/// When nothing is stored, returns a new object that carries only the principal ID, so
		/// callers get no null; that object is not added to the store.
		/// </summary>
		public MobileSettingsItem GetSettings(long principalID, bool force) => ServerData.Data.Settings.Find(i => i.PrincipalID == principalID) ?? new MobileSettingsItem { PrincipalID = principalID };

		public void SaveSettings(MobileSettingsItem settings)
		{
			ServerData.Data.Settings.RemoveAll(i => i.PrincipalID == settings.PrincipalID);
			ServerData.Data.Settings.Add(settings);
		}

		/// <summary>
		/// Creates App_Data/MobileLogs under the application root if it is absent, then writes one
		/// file per call, named principal-yyyyMMddHHmmss.log.
		/// </summary>
		public void SendLog(byte[] log) => File.WriteAllBytes($"{Directory.CreateDirectory(HttpRuntime.AppDomainAppPath + "App_Data/MobileLogs").FullName}/{GetPrincipal().Name}-{DateTime.Now:yyyyMMddHHmmss}.log", log);
	}
}
