/*
 * Implements the mobile WCF service contract as a thin layer over the server's data modals: each
 * operation first resolves the calling principal through GetPrincipal, then hands its arguments to
 * MobileModal, DashboardModal, WebModal or UserModal and returns the result. A new service
 * instance serves each call, so no state is kept between operations. GetData is the one operation
 * that assembles its own result: it chooses a view, reshapes it for the mobile grid and returns
 * grid items, delegates and views as a JSON string. GetItem also sets the thread's UI culture from
 * a language code before loading the item.
 */
using SelraNia.Common.Logging;
using SelraNia.Mobile.Common.Entities;
using SelraNia.Mobile.Common.Interfaces;
using SelraNia.Mobile.Data;
using SelraNia.Server.Data.Dashboard;
using SelraNia.Server.Utilities;
using SelraNia.Shared.Web.Common.Entities;
using SelraNia.Shared.Web.Common.Entities.Enums;
using SelraNia.Shared.Web.Common.Entities.Views;
using SelraNia.Shared.Web.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Threading;
using Top.Service.Common;

namespace SelraNia.Mobile.Service
{
    /// <summary>
    /// PerCall gives each request a fresh instance, MaxItemsInObjectGraph lifts the serializer's
    /// object-count limit to int.MaxValue - 1, and Allowed lets the service run whether or not
    /// ASP.NET compatibility mode is on.
    /// </summary>
    [ServiceKnownType("GetKnownTypes", typeof(ServiceKnownTypesProvider))] // for sharing classes
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, MaxItemsInObjectGraph = int.MaxValue - 1)]
    public class MobileService : IMobileService
    {
        /// <summary>
        /// Every public operation calls this first. It passes null to
        /// HttpContextUtils.SetHttpContextDataToCurrentThread and only then asks MobileModal for
        /// the principal, so the lookup runs after that thread setup step.
        /// </summary>
        private PrincipalItem GetPrincipal()
        {
            HttpContextUtils.SetHttpContextDataToCurrentThread(null);
            return MobileModal.Modal.GetPrincipal();
        }

        /// <summary>
        /// Returns the principal serialized to a JSON string rather than as a typed contract
        /// object.
        /// </summary>
        public string Login()
        {
            return JSONHelper.ToJSON(GetPrincipal());
        }

        /// <summary>
        /// The settings are read for the principalID argument and force flag as passed in; the
        /// principal resolved here is not used to pick them.
        /// </summary>
        public MobileSettingsItem GetSettings(long principalID, bool force)
        {
            PrincipalItem principal = GetPrincipal();
            return MobileModal.Modal.GetSettings(principalID, force);
        }

        public void SaveSettings(MobileSettingsItem settings)
        {
            PrincipalItem principal = GetPrincipal();
            MobileModal.Modal.SaveSettings(settings);

        }

        /// <summary>
        /// Builds the mobile list screen in one call and returns it as JSON; on any exception the
        /// error is logged and an empty string is returned instead of a fault.
        /// </summary>
        public string GetData(long delegateID, long viewID, string searchStr, bool refresh)
        {
            string ret = "";
            try
            {
                PrincipalItem principal = GetPrincipal();
                List<ViewItem> views = new List<ViewItem>();
                
                // A delegate the principal performs for gets that principal's views for it; any
                // other delegate gets its full view list. Both lists keep only views whose query
                // document type is Item.
                if (DashboardModal.Modal.IsMyPerformingDelegate(delegateID, null))
                {
                    views = DashboardModal.Modal.GetAllPerformingDelegateViews(principal.PrincipalID, delegateID, -1, refresh).FindAll(i => i.Query.DocType == DocTypes.Item);                  
                  

                }
                else
                {
                    views = DashboardModal.Modal.GetAllViews(delegateID, -1, refresh).FindAll(i => i.Query.DocType == DocTypes.Item);
                }
                // Picks the requested view, falling back to the first listed view and then to a
                // new empty one. For example, with views 3 and 5 and viewID 7, view 3 is used and
                // its ID is sent back as ViewID.
                ViewItem view = views.Find(i => i.ViewID == viewID) ?? views.FirstOrDefault();

                if (view == null)
                {
                    view = new ViewItem();
                }

                
                
                // Dates are recalculated and the search text applied before the grid query runs,
                // so the items reflect the current date range and the caller's filter.
                view.Query.DateRange.RecalcDates();
                view.Query.SearchStr = searchStr;
                // The view's own columns are replaced by three fixed ones, so every mobile grid
                // gets the same From, TO and Description columns.
                view.Columns.Clear();
                view.Columns.AddRange(new List<ColumnItem>()
                {
                    new ColumnItem(-1,"From"),
                    new ColumnItem(-1,"TO"),
                    new ColumnItem(-1,"Description"),
                });
                // DelegatesOf is set to the default-user delegates before GetPerformingDelegates
                // receives the principal.
                principal.DelegatesOf = DashboardModal.Modal.GetDelegates(principal.PrincipalID, refresh).FindAll(i => i.UserType == DelegateUserTypeEnum.DefaultUser);
                List<DelegateItem> PerformingDelegates = DashboardModal.Modal.GetPerformingDelegates(principal, refresh);
                var data = new MobileData()
                {
                    DelegateID = delegateID,
                    Items = DashboardModal.Modal.GetGridItems(principal.PrincipalID, delegateID, view, -1, false, -1, -1, false, "", null, null, 0, true, 0),
                    Delegates = PerformingDelegates,
                    Views = views,
                    ViewID = view.ViewID,
                    
                };

                // Serialized read-only with null members left out.
                ret = JSONHelper.ToJSONReadOnlyNoNulls(data, true);
            }
            catch (Exception ex)
            {
                Log.ServerLog.Error("Error in GetData: ", ex);
            }
            return ret;
        }

        public Item GetItem(long delegateID, long docID, string lang)
        {
            PrincipalItem principal = GetPrincipal();
            // Only the exact code "he" selects he-IL; any other value, including null or "HE",
            // leaves en-US.
            string l = "en-US";
            if (lang == "he")
            {
                l = "he-IL";
            }

            // The culture is set before the item is loaded and stays on this thread for the rest
            // of the call.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(l);

            Item item = WebModal.Modal.GetItem(delegateID, docID, true, -1, false, null, null, true);
            // Loading is followed by a read-state update for the same delegate and item.
            WebModal.Modal.SetIsReadIfNeeded(delegateID, item);
            return item;
        }


        public Item SaveItem(long delegateID, Item item)
        {
            PrincipalItem principal = GetPrincipal();
            string error;
            item = WebModal.Modal.SaveItem(delegateID, item, out error, null, false, null, true, false, true, null, 0, false, null, false, false);
            return item;
        }

        public Item SaveReminders(long delegateID, long docID, DateTime? reminderMe, DateTime? reminderAll)
        {
            PrincipalItem principal = GetPrincipal();
            return WebModal.Modal.SaveReminders(delegateID, docID, reminderMe, reminderAll);
        }

        public List<Item> GetSubItems(long delegateID, long parentDocID)
        {

            PrincipalItem principal = GetPrincipal();
            // Loads the whole parent item with the same arguments GetItem uses and returns only
            // its SubItems list.
            return WebModal.Modal.GetItem(delegateID, parentDocID, true, -1, false, null, null, true).SubItems;
           
        }

        public Item SetPriority(long delegateID, long docID, int priority)
        {
            PrincipalItem principal = GetPrincipal();
            return WebModal.Modal.SetPriority(delegateID, docID, priority);
        }

        public List<idTextWithGroup> GetUsersByStr(string str, bool isMultiSelect = false)
        {
            PrincipalItem principal = GetPrincipal();
            // Multi-select searches look for MultiPrincipal matches; single-select searches look
            // for User.
            FindPrincipalTypeEnum type = (isMultiSelect ? FindPrincipalTypeEnum.MultiPrincipal : FindPrincipalTypeEnum.User);
            return UserModal.Modal.GetUsersByStr(str, type, false, false, -1);
        }

        public Item AddAttachments(long delegateID, long docID, List<Attachment> attachments)
        {
            PrincipalItem principal = GetPrincipal();
            return WebModal.Modal.AddAttachments(delegateID, docID, attachments, "", 0);
        }

        public Item DeleteAttachment(long delegateID, long docID, long attachID)
        {
            PrincipalItem principal = GetPrincipal();
            return WebModal.Modal.DeleteAttachment(delegateID, docID, attachID);
        }

        public Attachment GetAttachment(long delegateID, long docID, long attachID)
        {
            PrincipalItem principal = GetPrincipal();
            return WebModal.Modal.GetAttachment(delegateID, docID, attachID, false);
        }

        public bool IsLegalAttachment(string fileName)
        {
            PrincipalItem principal = GetPrincipal();
            return WebModal.Modal.IsLegalAttachment(fileName);
        }

        public List<Item> StartItems(long delegateID, long[] docIDs)
        {
            PrincipalItem principal = GetPrincipal();
            // From here each item action passes the resolved principal's ID to WebModal along with
            // the delegate and documents.
            return WebModal.Modal.StartItems(principal.PrincipalID, delegateID, docIDs);
        }

        public List<Item> CloseItems(long delegateID, long[] docIDs, string comment)
        {
            PrincipalItem principal = GetPrincipal();
            return WebModal.Modal.CloseItems(principal.PrincipalID, delegateID, docIDs, comment, null, false);
        }

        public List<Item> ReopenItem(long delegateID, long docID, string comment)
        {
            PrincipalItem principal = GetPrincipal();
            // Reopen works on one document; wrapping the result in a list gives it the same return
            // shape as the other item actions.
            Item item = WebModal.Modal.ReopenItem(principal.PrincipalID, delegateID, docID, comment, new List<long>(), false);
            return new List<Item>() { item };
        }

        public List<Item> CommentItem(long delegateID, long docID, string comment)
        {
            PrincipalItem principal = GetPrincipal();
            return WebModal.Modal.CommentItem(principal.PrincipalID, delegateID, docID, comment);
        }

        public List<Item> RejectItem(long delegateID, long docID, string comment)
        {
            PrincipalItem principal = GetPrincipal();
            return WebModal.Modal.RejectItem(principal.PrincipalID, delegateID, docID, comment);
        }

        public List<Item> FreezeItems(long delegateID, long[] docIDs, string comment)
        {
            PrincipalItem principal = GetPrincipal();
            return WebModal.Modal.FreezeItems(principal.PrincipalID, delegateID, docIDs, comment);

        }

        public List<Item> CancelItems(long delegateID, long[] docIDs, string comment)
        {
            PrincipalItem principal = GetPrincipal();
            return WebModal.Modal.CancelItems(principal.PrincipalID, delegateID, docIDs, comment);
        }

        public List<Item> ArchiveItem(long delegateID, long[] docIDs)
        {
            PrincipalItem principal = GetPrincipal();
            return WebModal.Modal.ArchiveItem(principal.PrincipalID, delegateID, docIDs);
        }


        public Item ForwardItem(long delegateID, long docID, string comment, List<long> recipientIds)
        {
            PrincipalItem principal = GetPrincipal();
            // Forwards one document to the given recipient IDs with the comment, returning the
            // single updated item.
            return WebModal.Modal.ForwardItem(principal.PrincipalID, delegateID, docID, comment, recipientIds, false, false, false);

        }

        public void SendLog(byte[] mobileProxyLog)
        {
            PrincipalItem principal = GetPrincipal();
            // The log bytes from the mobile client are handed to MobileModal as received.
            MobileModal.Modal.SendLog(mobileProxyLog);

        }
    }

}
