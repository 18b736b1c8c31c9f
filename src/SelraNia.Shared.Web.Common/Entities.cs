/*
 * Defines the plain data shapes passed between server and clients: principals and their delegates,
 * work items with comments, attachments and child items, results of user lookups, and saved views
 * with a query and a column list.
 */
using SelraNia.Shared.Web.Common.Entities.Enums;
using System;
using System.Collections.Generic;

namespace SelraNia.Shared.Web.Common.Entities
{
	public class PrincipalItem
	{
		public long PrincipalID;
		public string Name;
		public bool IsGroup;
		public List<DelegateItem> DelegatesOf;
	}

	public class DelegateItem
	{
		public long DelegateID, PrincipalID;
		public string Name;
		public DelegateUserTypeEnum UserType;
		public List<long> PerformerIDs;
	}

	public class Item
	{
		/// <summary>
		/// WebModal.GetItem fills SubItems with the items whose ParentDocID equals this DocID;
		/// ForwardItem sets ParentDocID on the copies it creates.
		/// </summary>
		public long DocID, DelegateID, ParentDocID;
		public DateTime Date;
		public string From, To, Description;
		public ItemStatusEnum Status;
		public int Priority;
		public bool IsRead, IsArchived;
		public DateTime? ReminderMe, ReminderAll;
		public List<string> Comments;
		public List<Attachment> Attachments;
		public List<Item> SubItems;
	}

	public class Attachment
	{
		public long AttachID;
		public string FileName;
		public byte[] Data;
	}

	public class idTextWithGroup
	{
		public long id;
		public string text, group;
	}
}

namespace SelraNia.Shared.Web.Common.Entities.Enums
{
	public enum DocTypes { Item }

	public enum DelegateUserTypeEnum { DefaultUser }

	public enum FindPrincipalTypeEnum { User, MultiPrincipal }

	/// <summary>
	/// Enum order fixes the numbers 0 to 5 that a status takes when serialized as a number.
	/// </summary>
	public enum ItemStatusEnum { New, InProcess, Closed, Rejected, Frozen, Canceled }
}

namespace SelraNia.Shared.Web.Common.Entities.Views
{
	public class ViewItem
	{
		public long ViewID, DelegateID;
		public string Name;
		/// <summary>
		/// Query and Columns start non-null, so a view built or deserialized without them still has
		/// an empty query and an empty column list.
		/// </summary>
		public QueryItem Query = new QueryItem();
		public List<ColumnItem> Columns = new List<ColumnItem>();
	}

	public class QueryItem
	{
		public DocTypes DocType;
		public string SearchStr;
		public DateRangeItem DateRange = new DateRangeItem();
	}

	public class DateRangeItem
	{
		public int LastDays;
		public DateTime? FromDate;

		/// <summary>
		/// With a positive LastDays, FromDate becomes today minus that many days (LastDays 7 on the
		/// 10th gives the 3rd); with zero or less, the existing FromDate is kept.
		/// </summary>
		public void RecalcDates() => FromDate = LastDays > 0 ? DateTime.Today.AddDays(-LastDays) : FromDate;
	}

	public class ColumnItem
	{
		public long ColumnID;
		public string Name;

		public ColumnItem(long columnID, string name)
		{
			ColumnID = columnID;
			Name = name;
		}
	}
}
