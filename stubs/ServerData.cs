// Stand-in for the SelraNia server's data layer: plain in-memory data from App_Data/SelraNia.json.
using SelraNia.Mobile.Common.Entities;
using SelraNia.Shared.Web.Common.Entities;
using SelraNia.Shared.Web.Common.Entities.Enums;
using SelraNia.Shared.Web.Common.Entities.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;

namespace SelraNia.Server.Data
{
	public class ServerData
	{
		public static ServerData Data = JsonConvert.DeserializeObject<ServerData>(File.ReadAllText(HttpRuntime.AppDomainAppPath + "App_Data/SelraNia.json"));

		public List<PrincipalItem> Principals;
		public List<DelegateItem> Delegates;
		public List<ViewItem> Views;
		public List<Item> Items;
		public List<MobileSettingsItem> Settings;

		public PrincipalItem CurrentPrincipal => Principals.Find(i => i.Name == Thread.CurrentPrincipal.Identity.Name);

		public PrincipalItem Principal(long principalID) => Principals.Find(i => i.PrincipalID == principalID);
	}
}

namespace SelraNia.Server.Data.Dashboard
{
	public class DashboardModal
	{
		public static DashboardModal Modal = new DashboardModal();

		private List<DelegateItem> Performed(PrincipalItem principal) => ServerData.Data.Delegates.FindAll(i => i.PerformerIDs?.Contains(principal.PrincipalID) == true);

		public bool IsMyPerformingDelegate(long delegateID, PrincipalItem principal) => Performed(principal ?? ServerData.Data.CurrentPrincipal).Exists(i => i.DelegateID == delegateID);

		public List<ViewItem> GetAllViews(long delegateID, params object[] options) => ServerData.Data.Views.FindAll(i => i.DelegateID == delegateID);

		public List<ViewItem> GetAllPerformingDelegateViews(long principalID, long delegateID, params object[] options) => IsMyPerformingDelegate(delegateID, ServerData.Data.Principal(principalID)) ? GetAllViews(delegateID) : new List<ViewItem>();

		public List<DelegateItem> GetDelegates(long principalID, params object[] options) => ServerData.Data.Delegates.FindAll(i => i.PrincipalID == principalID);

		public List<DelegateItem> GetPerformingDelegates(PrincipalItem principal, params object[] options) => principal.DelegatesOf.Concat(Performed(principal)).ToList();

		public List<Item> GetGridItems(long principalID, long delegateID, ViewItem view, params object[] options) => ServerData.Data.Items.FindAll(i => i.DelegateID == delegateID && !i.IsArchived && new[] { i.From, i.To, i.Description }.Any(s => s?.ToLower().Contains((view.Query.SearchStr ?? "").ToLower()) == true) && !(i.Date < view.Query.DateRange.FromDate));
	}

	public class WebModal
	{
		public static WebModal Modal = new WebModal();

		private Item Find(long delegateID, long docID) => ServerData.Data.Items.Find(i => i.DelegateID == delegateID && i.DocID == docID);

		public Item GetItem(long delegateID, long docID, params object[] options)
		{
			Item item = Find(delegateID, docID);
			if (item != null)
			{
				item.SubItems = ServerData.Data.Items.FindAll(i => i.ParentDocID == docID);
			}
			return item;
		}

		public void SetIsReadIfNeeded(long delegateID, Item item) => item.IsRead = true;

		public Item SaveItem(long delegateID, Item item, out string error, params object[] options)
		{
			error = null;
			if (item.DocID != 0)
			{
				return Change(delegateID, item.DocID, i => { i.To = item.To; i.Description = item.Description; });
			}
			item.DocID = ServerData.Data.Items.Max(i => i.DocID) + 1;
			item.DelegateID = delegateID;
			item.Date = DateTime.Now;
			item.Status = ItemStatusEnum.New;
			item.Comments = new List<string>();
			item.Attachments = new List<Attachment>();
			ServerData.Data.Items.Add(item);
			return item;
		}

		private Item Change(long delegateID, long docID, Action<Item> change)
		{
			Item item = Find(delegateID, docID);
			change(item);
			return item;
		}

		public Item SaveReminders(long delegateID, long docID, DateTime? reminderMe, DateTime? reminderAll) => Change(delegateID, docID, i => { i.ReminderMe = reminderMe; i.ReminderAll = reminderAll; });

		public Item SetPriority(long delegateID, long docID, int priority) => Change(delegateID, docID, i => i.Priority = priority);

		public Item AddAttachments(long delegateID, long docID, List<Attachment> attachments, params object[] options) => Change(delegateID, docID, i => attachments.ForEach(a => { a.AttachID = i.Attachments.Select(b => b.AttachID).DefaultIfEmpty().Max() + 1; i.Attachments.Add(a); }));

		public Item DeleteAttachment(long delegateID, long docID, long attachID) => Change(delegateID, docID, i => i.Attachments.RemoveAll(a => a.AttachID == attachID));

		public Attachment GetAttachment(long delegateID, long docID, long attachID, params object[] options) => Find(delegateID, docID).Attachments.Find(i => i.AttachID == attachID);

		public bool IsLegalAttachment(string fileName) => !new[] { ".exe", ".bat", ".cmd", ".js", ".vbs" }.Contains(Path.GetExtension(fileName).ToLower());

		private List<Item> SetStatus(long principalID, long delegateID, long[] docIDs, string comment, ItemStatusEnum? status) => docIDs.Select(docID => Change(delegateID, docID, i =>
		{
			i.Status = status ?? i.Status;
			if (!string.IsNullOrEmpty(comment))
			{
				i.Comments.Add(ServerData.Data.Principal(principalID).Name + ": " + comment);
			}
		})).ToList();

		public List<Item> StartItems(long principalID, long delegateID, long[] docIDs) => SetStatus(principalID, delegateID, docIDs, null, ItemStatusEnum.InProcess);

		public List<Item> CloseItems(long principalID, long delegateID, long[] docIDs, string comment, params object[] options) => SetStatus(principalID, delegateID, docIDs, comment, ItemStatusEnum.Closed);

		public Item ReopenItem(long principalID, long delegateID, long docID, string comment, params object[] options) => SetStatus(principalID, delegateID, new[] { docID }, comment, ItemStatusEnum.InProcess)[0];

		public List<Item> CommentItem(long principalID, long delegateID, long docID, string comment) => SetStatus(principalID, delegateID, new[] { docID }, comment, null);

		public List<Item> RejectItem(long principalID, long delegateID, long docID, string comment) => SetStatus(principalID, delegateID, new[] { docID }, comment, ItemStatusEnum.Rejected);

		public List<Item> FreezeItems(long principalID, long delegateID, long[] docIDs, string comment) => SetStatus(principalID, delegateID, docIDs, comment, ItemStatusEnum.Frozen);

		public List<Item> CancelItems(long principalID, long delegateID, long[] docIDs, string comment) => SetStatus(principalID, delegateID, docIDs, comment, ItemStatusEnum.Canceled);

		public List<Item> ArchiveItem(long principalID, long delegateID, long[] docIDs) => docIDs.Select(docID => Change(delegateID, docID, i => i.IsArchived = true)).ToList();

		public Item ForwardItem(long principalID, long delegateID, long docID, string comment, List<long> recipientIds, params object[] options)
		{
			Item item = SetStatus(principalID, delegateID, new[] { docID }, comment, null)[0];
			foreach (long recipientID in recipientIds)
			{
				SaveItem(ServerData.Data.Delegates.Find(i => i.PrincipalID == recipientID).DelegateID, new Item { ParentDocID = docID, From = ServerData.Data.Principal(principalID).Name, To = ServerData.Data.Principal(recipientID).Name, Description = item.Description }, out _);
			}
			return GetItem(delegateID, docID);
		}
	}

	public class UserModal
	{
		public static UserModal Modal = new UserModal();

		public List<idTextWithGroup> GetUsersByStr(string str, FindPrincipalTypeEnum type, params object[] options) => ServerData.Data.Principals.FindAll(i => i.Name.ToLower().Contains(str.ToLower()) && (!i.IsGroup || type == FindPrincipalTypeEnum.MultiPrincipal)).ConvertAll(i => new idTextWithGroup { id = i.PrincipalID, text = i.Name, group = i.IsGroup ? "Groups" : "Users" });
	}
}
