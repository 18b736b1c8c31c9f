/*
 * Declares the WCF contract that the mobile client calls, with two data carriers: settings held
 * per principal, and the bundle of items, delegates and views for one delegate and view. Most
 * operations take a delegate ID that scopes the document IDs they act on. GetData returns a
 * string, which the tests parse as JSON into MobileData rather than getting a typed result.
 */
using SelraNia.Mobile.Common.Entities;
using SelraNia.Shared.Web.Common.Entities;
using SelraNia.Shared.Web.Common.Entities.Views;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace SelraNia.Mobile.Common.Entities
{
	public class MobileSettingsItem
	{
		/// <summary>
		/// Stored one per principal: MobileModal.SaveSettings removes any earlier entry with the
		/// same PrincipalID before it adds this one.
		/// </summary>
		public long PrincipalID, DelegateID, ViewID;
		public string Lang;
	}

	public class MobileData
	{
		/// <summary>
		/// The delegate and view the data was built for, sent next to the items, delegates and
		/// views themselves.
		/// </summary>
		public long DelegateID, ViewID;
		public List<Item> Items;
		public List<DelegateItem> Delegates;
		public List<ViewItem> Views;
	}
}

namespace SelraNia.Mobile.Common.Interfaces
{
	[ServiceContract]
	public interface IMobileService
	{
		[OperationContract] string Login();
		[OperationContract] MobileSettingsItem GetSettings(long principalID, bool force);
		[OperationContract] void SaveSettings(MobileSettingsItem settings);
		[OperationContract] string GetData(long delegateID, long viewID, string searchStr, bool refresh);
		[OperationContract] Item GetItem(long delegateID, long docID, string lang);
		[OperationContract] Item SaveItem(long delegateID, Item item);
		[OperationContract] Item SaveReminders(long delegateID, long docID, DateTime? reminderMe, DateTime? reminderAll);
		[OperationContract] List<Item> GetSubItems(long delegateID, long parentDocID);
		[OperationContract] Item SetPriority(long delegateID, long docID, int priority);
		/// <summary>
		/// isMultiSelect defaults to false; the tests expect "Sales" in the result only when it is
		/// true.
		/// </summary>
		[OperationContract] List<idTextWithGroup> GetUsersByStr(string str, bool isMultiSelect = false);
		[OperationContract] Item AddAttachments(long delegateID, long docID, List<Attachment> attachments);
		[OperationContract] Item DeleteAttachment(long delegateID, long docID, long attachID);
		[OperationContract] Attachment GetAttachment(long delegateID, long docID, long attachID);
		[OperationContract] bool IsLegalAttachment(string fileName);
		/// <summary>
		/// The batch operations take an array of document IDs and return the changed items;
		/// ReopenItem, CommentItem and RejectItem take one ID but still return a list.
		/// </summary>
		[OperationContract] List<Item> StartItems(long delegateID, long[] docIDs);
		[OperationContract] List<Item> CloseItems(long delegateID, long[] docIDs, string comment);
		[OperationContract] List<Item> ReopenItem(long delegateID, long docID, string comment);
		[OperationContract] List<Item> CommentItem(long delegateID, long docID, string comment);
		[OperationContract] List<Item> RejectItem(long delegateID, long docID, string comment);
		[OperationContract] List<Item> FreezeItems(long delegateID, long[] docIDs, string comment);
		[OperationContract] List<Item> CancelItems(long delegateID, long[] docIDs, string comment);
		[OperationContract] List<Item> ArchiveItem(long delegateID, long[] docIDs);
		[OperationContract] Item ForwardItem(long delegateID, long docID, string comment, List<long> recipientIds);
		/// <summary>
		/// Receives the client's log as raw bytes; MobileModal.SendLog writes them to a file named
		/// after the calling principal.
		/// </summary>
		[OperationContract] void SendLog(byte[] mobileProxyLog);
	}
}
