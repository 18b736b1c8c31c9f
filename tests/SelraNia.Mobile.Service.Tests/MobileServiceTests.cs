/*
 * Integration tests that call the running mobile service at a local address as user ann over
 * Basic-auth WCF, and the JSON data handler through WebClient. They share one channel and the
 * server's in-memory data, so the item tests each create a fresh item with a unique Guid
 * description and check only what they changed.
 */
using SelraNia.Mobile.Common.Entities;
using SelraNia.Mobile.Common.Interfaces;
using SelraNia.Shared.Web.Common.Entities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using Xunit;

namespace SelraNia.Mobile.Service.Tests
{
	public class MobileServiceTests
	{
		private const string Url = "http://127.0.0.1:8080/";
		private static IMobileService _Ann = new ChannelFactory<IMobileService>(new BasicHttpBinding(BasicHttpSecurityMode.TransportCredentialOnly) { Security = { Transport = { ClientCredentialType = HttpClientCredentialType.Basic } } }, Url + "MobileSerevice.svc") { Credentials = { UserName = { UserName = "ann", Password = "ann-pass" } } }.CreateChannel();

		/// <summary>
		/// Creates an item under delegate 10; the Guid description makes it unique across runs and
		/// lets a search find only it.
		/// </summary>
		private static Item New() => _Ann.SaveItem(10, new Item { Description = Guid.NewGuid().ToString() });

		private static MobileData Data(long delegateID, long viewID, string searchStr) => JsonConvert.DeserializeObject<MobileData>(_Ann.GetData(delegateID, viewID, searchStr, false));

		[Fact]
		public void LoginSettingsAndLog()
		{
			string lang = Guid.NewGuid().ToString(), login = _Ann.Login();
			_Ann.SaveSettings(new MobileSettingsItem { PrincipalID = 1, Lang = lang });
			Assert.Equal(lang, _Ann.GetSettings(1, false).Lang);
			// Principal -1 has no stored settings, so GetSettings returns a new object whose Lang
			// is null.
			Assert.Null(_Ann.GetSettings(-1, false).Lang);
			WebClient client = new WebClient { Credentials = new NetworkCredential("ann", "ann-pass") };
			Assert.Contains(lang, client.DownloadString(Url + "DataHandler.ashx?method=GetMobileSettings"));
			// Login returns the principal as JSON text, here beginning with PrincipalID 1, and the
			// HTTP handler is expected to give the same text.
			Assert.StartsWith("{\"PrincipalID\":1,", login);
			Assert.Equal(login, client.DownloadString(Url + "DataHandler.ashx?method=MobileLogin"));
			_Ann.SendLog(lang.Select(c => (byte)c).ToArray());
			// The log file is written to the service project's App_Data folder, reached by a
			// relative path from the test output directory, under the ann- prefix.
			Assert.Contains(lang, Directory.GetFiles("../../../../../src/SelraNia.Mobile.Service/App_Data/MobileLogs", "ann-*").Select(File.ReadAllText));
		}

		[Fact]
		public void GetDataFilters()
		{
			Item item = New();
			MobileData data = Data(10, 101, item.Description.ToUpper());
			// Expected order is views 100 and 101, then delegates 10 and 30, then only the new
			// item, since only its description matches; the search is uppercased to check that
			// matching ignores case.
			Assert.Equal(new long[] { 100, 101, 10, 30, item.DocID }, data.Views.Select(i => i.ViewID).Concat(data.Delegates.Select(i => i.DelegateID)).Concat(data.Items.Select(i => i.DocID)));
			Assert.Empty(Data(10, 101, "quarterly").Items);
			Assert.Equal(300, Data(30, 0, "").ViewID);
			_Ann.ArchiveItem(10, new[] { item.DocID });
			// Archived items are left out of the results even when the description matches.
			Assert.Empty(Data(10, 100, item.Description).Items);
		}

		[Fact]
		public void ItemJobs()
		{
			Item item = New();
			long id = item.DocID;
			item.To = "bob";
			_Ann.SaveItem(10, item);
			_Ann.SaveReminders(10, id, DateTime.Today, null);
			_Ann.SetPriority(10, id, 3);
			// Forwarding to principal 2 creates a child item under that principal's delegate,
			// which the assertion below expects to be 20.
			_Ann.ForwardItem(10, id, "", new List<long> { 2 });
			_Ann.AddAttachments(10, id, new List<Attachment> { new Attachment(), new Attachment { FileName = "b" } });
			// The two attachments get IDs 1 and 2 in order, so deleting 1 leaves only the one
			// named b.
			_Ann.DeleteAttachment(10, id, 1);
			item = _Ann.GetItem(10, id, "he");
			// Checks every effect in one string: IsRead is expected true after GetItem, the single
			// sub-item sits under delegate 20, one attachment remains, and .exe is refused.
			Assert.Equal("bob True True 3 20 1 b False", $"{item.To} {item.IsRead} {item.ReminderMe != null} {item.Priority} {_Ann.GetSubItems(10, id).Single().DelegateID} {item.Attachments.Count} {_Ann.GetAttachment(10, id, 2).FileName} {_Ann.IsLegalAttachment("a.exe")}");
		}

		[Fact]
		public void StatusJobs()
		{
			long[] ids = { New().DocID };
			// Statuses change in sequence on the same item; only the close carries a non-empty
			// comment, so the later CommentItem sees exactly two comments.
			List<Item>[] changed = { _Ann.StartItems(10, ids), _Ann.CloseItems(10, ids, "a"), _Ann.ReopenItem(10, ids[0], ""), _Ann.RejectItem(10, ids[0], ""), _Ann.FreezeItems(10, ids, ""), _Ann.CancelItems(10, ids, "") };
			Assert.Equal("InProcess Closed InProcess Rejected Frozen Canceled", string.Join(" ", changed.Select(i => i[0].Status)));
			Assert.Equal(new[] { "ann: a", "ann: b" }, _Ann.CommentItem(10, ids[0], "b")[0].Comments);
		}

		[Fact]
		public void UserSearch()
		{
			// With multi-select on, the search for "A" is expected to match regardless of case and
			// to return "Sales" as well as ann.
			Assert.Equal(new[] { "ann", "Sales" }, _Ann.GetUsersByStr("A", true).Select(i => i.text));
			Assert.Equal(new[] { "ann" }, _Ann.GetUsersByStr("A", false).Select(i => i.text));
		}
	}
}
