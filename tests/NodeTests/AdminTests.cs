/*
 * Drives the admin program's MDI screens through the shared Gui helper. Each test opens a child
 * form by clicking its MDI button, sets controls and clicks buttons inside Gui.On blocks. It then
 * checks the result on the screen or reads the node's data back through the engine classes
 * NodeAccount, NodeService, NodeTransaction and NodeStatus. Dialogs raised by a click go through
 * Gui.Answer, which presses the named button and returns a text the tests compare with the
 * dialog's caption. Background work such as processing and deleting is polled with Gui.Until.
 * Screens are reached through a static GetInstance, so a screen one test opens or closes is the
 * one the next test finds.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;
using Fenrofen.Web.NodeEngine;
using Fenrofen.Windows.NodeAdmin;

namespace NodeTests
{
	/// <summary>
	/// The admin program's screens under Xvfb, opened through the MDI's buttons.
	/// </summary>
	public class AdminTests
	{
		/// <summary>
		/// Checks the state right after start: the icon panel's buttons, the Status screen's MDI
		/// parent, the status bar text and how a NodeButton paints under a clip rectangle.
		/// </summary>
		[Fact]
		public void StartShowsTheButtonsTheStatusScreenAndTheStatusBar()
		{
			// Gui.Mdi is the one MDI window every test in this class shares.
			MDI mdi = Gui.Mdi;
			Gui.On(() =>
			{
				Assert.Equal(6, Gui.Get<Panel>(mdi, "panelIcons").Controls.Count);
				Assert.Same(mdi, Status.GetInstance().MdiParent);
				StatusBar bar = Gui.Get<StatusBar>(mdi, "statusMDI");
				// A new NodeStatus reads the node's current status from the store, so the second
				// status bar panel has to show that same name.
				Assert.Equal(new NodeStatus().StatusName, bar.Panels[1].Text);

				// A partial repaint draws what a whole one does: the border stays on the button's edges.
				NodeButton button = (NodeButton)Gui.Get<Panel>(mdi, "panelIcons").Controls[0];
				// Both bitmaps start blank and have the button's size, so any pixel that differs
				// comes from OnPaint reacting to the clip rectangle it is given.
				Bitmap whole = Paint(button, button.ClientRectangle);
				Bitmap part = Paint(button, new Rectangle(20, 20, 30, 30));
				// Compares every pixel, including the four edges where the border is drawn.
				for (int x = 0; x < whole.Width; x++)
					for (int y = 0; y < whole.Height; y++)
						Assert.Equal(whole.GetPixel(x, y), part.GetPixel(x, y));
			});
		}

		/// <summary>
		/// Renders the button into an offscreen bitmap by calling its non-public OnPaint through
		/// reflection. This lets the test choose the clip rectangle that a real paint message would
		/// otherwise set.
		/// </summary>
		private static Bitmap Paint(NodeButton button, Rectangle clip)
		{
			Bitmap bitmap = new Bitmap(button.Width, button.Height);
			// The Graphics is disposed before the bitmap is returned, so all drawing has reached
			// the bitmap when the caller reads pixels.
			using (Graphics g = Graphics.FromImage(bitmap))
				typeof(NodeButton).GetMethod("OnPaint", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(button, new object[] { new PaintEventArgs(g, clip) });
			return bitmap;
		}

		/// <summary>
		/// Saves a new status on the Status screen, then checks both the status bar and the stored
		/// NodeStatus.
		/// </summary>
		[Fact]
		public void StatusScreenChangesTheNodeStatusAndTheStatusBar()
		{
			Status screen = Gui.Open("cmdStatus", Status.GetInstance);
			Gui.On(() =>
			{
				// The combo box is bound by value, so it is set with the enum's integer value and
				// not its text.
				Gui.Get<ComboBox>(screen, "cboStatus").SelectedValue = (int)NodeStatus.StatusType.Busy;
				Gui.Get<CheckBox>(screen, "chkProcessImmediately").Checked = true;
				Gui.Get<Button>(screen, "cmdSave").PerformClick();
				// The status bar shows the new name as soon as Save is clicked, with no reopening.
				Assert.Equal("Busy", Gui.Get<StatusBar>(Gui.Mdi, "statusMDI").Panels[1].Text);
			});
			// A fresh NodeStatus reloads from the store, which proves the save was persisted and
			// not just held by the screen.
			NodeStatus saved = new NodeStatus();
			Assert.Equal(NodeStatus.StatusType.Busy, saved.Status);
			Assert.True(saved.ProcessRequestsImmediately);
			// Trim drops any padding around the stored name before it is compared with the current
			// Windows user.
			Assert.Equal(Environment.UserName, saved.LastChangedBy.Trim());
			// Puts the node back to Ready, because the status is node-wide and other tests read
			// it.
			saved.SetNodeStatus(NodeStatus.StatusType.Ready, "tester", false);
		}

		[Fact]
		public void HelpAboutOpensTheAboutBox()
		{
			// Index 1 of the top menu, then item 1 of its submenu, opens the About box; OK closes
			// it and its caption is returned.
			Assert.Equal("About NodeAdmin", Gui.Answer(() => Gui.Mdi.Menu.MenuItems[1].MenuItems[1].PerformClick(), "OK"));
		}

		/// <summary>
		/// Runs a pending and a received transaction through the Transaction screen: filtering,
		/// processing, opening the result document, deleting it, changing a status and deleting the
		/// transaction.
		/// </summary>
		[Fact]
		public void TransactionScreenListsFiltersProcessesChangesAndDeletes()
		{
			// The facilities and the registered getFacilityByZipCode service let the pending
			// request be processed into a real result document.
			TestNode.LoadFacilities();
			TestNode.NewService("getFacilityByZipCode", "Query", "FRS");
			NodeTransaction tran = new NodeTransaction();
			string accountID = TestNode.NewAccount(TestNode.Unique("gui"), "secret", 10);
			// The pending request carries two parameters, which the detail view later shows joined
			// as "WA,98501".
			string pending = tran.SaveTransaction(accountID, "getFacilityByZipCode", new string[] { "WA", "98501" }, string.Empty, "FRS", NodeTransaction.RequestStatus.Pending);
			string received = tran.SaveTransaction(accountID, "Submit", null, string.Empty, "FRS", NodeTransaction.RequestStatus.Received);

			// Opens the Document screen and closes it again, so the double-click later has to open
			// it anew and make it an MDI child.
			Document closed = Gui.Open("cmdDocument", Document.GetInstance);
			Gui.On(closed.Close);
			Transaction screen = Gui.Open("cmdTransaction", Transaction.GetInstance);
			Gui.On(() =>
			{
				// Checks that the grid's edit box does not hide any cell of the first row.
				FirstRowIsUncovered(Gui.Get<NodeGrid>(screen, "gridTransactions"));
				DataTable listed = (DataTable)Gui.Get<NodeGrid>(screen, "gridTransactions").DataSource;
				Assert.Single(listed.Select("TransactionID = '" + received + "'"));
				// Checking the box refilters at once and replaces the grid's DataSource, so the
				// table is fetched again on the next line.
				Gui.Get<CheckBox>(screen, "chkPendingOnly").Checked = true;
				listed = (DataTable)Gui.Get<NodeGrid>(screen, "gridTransactions").DataSource;
				Assert.Single(listed.Select("TransactionID = '" + pending + "'"));
				// With the filter on, the received transaction drops out while the pending one
				// stays.
				Assert.Empty(listed.Select("TransactionID = '" + received + "'"));

				screen.LoadTransactionDetail(pending);
				Assert.Equal("getFacilityByZipCode", Gui.Get<Label>(screen, "txtMethodName").Text);
				Assert.Equal("WA,98501", Gui.Get<Label>(screen, "txtParameters").Text);
				// Process is enabled only while the loaded transaction can still be processed;
				// after processing it is off.
				Assert.True(Gui.Get<Button>(screen, "cmdProcess").Enabled);
			});

			// Clicking Process raises a message box that is answered with OK. Processing then goes
			// on outside the click, so its stored status is polled until it reads Processed.
			Gui.Answer(() => Gui.Get<Button>(screen, "cmdProcess").PerformClick(), "OK");
			Assert.True(Gui.Until(() => tran.GetNodeTransactions(string.Empty, pending)[0].Status == "Processed"));
			Gui.On(() =>
			{
				screen.LoadTransactionDetail(pending);
				Assert.False(Gui.Get<Button>(screen, "cmdProcess").Enabled);
				NodeListView docs = Gui.Get<NodeListView>(screen, "listDocs");
				// The processed transaction has exactly one linked document: the zipped result.
				Assert.Single(docs.Items);
				docs.Items[0].Selected = true;
				// Double-clicking the selected document opens the Document screen on that
				// document's ID, which is kept in the item's Tag. It also marks the screen's MDI
				// button LightGray.
				Gui.DoubleClick(docs);
				Assert.Contains(Document.GetInstance(), Gui.Mdi.MdiChildren);
				Assert.Equal(docs.Items[0].Tag, Gui.Field<string>(Document.GetInstance(), "m_documentID"));
				Assert.Equal(Color.LightGray, Gui.Get<Button>(Gui.Mdi, "cmdDocument").BackColor);
			});
			string result = null;
			// The document ID is read inside Gui.On because the list view belongs to the form. It
			// is captured before the delete, which empties the list.
			Gui.On(() => result = (string)Gui.Get<NodeListView>(screen, "listDocs").Items[0].Tag);
			// The second context menu item deletes the selected document after a confirmation
			// captioned "NodeAdmin".
			Assert.Equal("NodeAdmin", Gui.Answer(() => Gui.Field<ContextMenu>(screen, "cmDocs").MenuItems[1].PerformClick(), "OK"));
			Assert.DoesNotContain(tran.GetDocuments(), d => d.documentID == result);
			Gui.On(() =>
			{
				Assert.Empty(Gui.Get<NodeListView>(screen, "listDocs").Items);
				// Deleting the document leaves the transaction's processed time in place.
				Assert.NotEqual(string.Empty, Gui.Get<Label>(screen, "txtProcessedOn").Text);

				screen.LoadTransactionDetail(received);
				// A received transaction was never processed, so its processed label is empty.
				Assert.Equal(string.Empty, Gui.Get<Label>(screen, "txtProcessedOn").Text);
				ComboBox status = Gui.Get<ComboBox>(screen, "cboStatus");
				// FindString picks the status by its text, so the test does not depend on where
				// Completed sits in the list.
				status.SelectedIndex = status.FindString("Completed");
				Gui.Get<Button>(screen, "cmdSaveStatus").PerformClick();
			});
			Assert.Equal("Completed", tran.GetNodeTransactions(string.Empty, received)[0].Status);

			// Deletion is confirmed with OK and then polled, because the stored record disappears
			// only after the click returns.
			Gui.Answer(() => Gui.Get<Button>(screen, "cmdDelete").PerformClick(), "OK");
			Assert.True(Gui.Until(() => tran.GetNodeTransactions(string.Empty, received).Count == 0));
			// Clicking Save Status after the transaction is gone leaves the screen with no loaded
			// transaction, so m_tranDetails is null.
			Gui.On(() => Gui.Get<Button>(screen, "cmdSaveStatus").PerformClick());
			Assert.Null(Gui.Field<NodeTransaction>(screen, "m_tranDetails"));
		}

		/// <summary>
		/// Uploads a file on the Document screen, checks its stored content, links it to a
		/// transaction, follows the link and deletes the document.
		/// </summary>
		[Fact]
		public void DocumentScreenUploadsShowsLinksAndDeletes()
		{
			NodeTransaction tran = new NodeTransaction();
			string accountID = TestNode.NewAccount(TestNode.Unique("gui"), "secret", 10);
			string first = tran.SaveTransaction(accountID, "Submit", null, string.Empty, "FRS", NodeTransaction.RequestStatus.Received);
			// A unique file name lets the upload be found again by name among all stored
			// documents.
			string name = TestNode.Unique("upload") + ".xml";
			string path = Path.Combine(Path.GetTempPath(), name);
			File.WriteAllText(path, "<upload/>");

			// Opens the Transaction screen and closes it, so following the link later has to open
			// it again.
			Transaction closed = Gui.Open("cmdTransaction", Transaction.GetInstance);
			Gui.On(closed.Close);
			Document screen = Gui.Open("cmdDocument", Document.GetInstance);
			Gui.On(() =>
			{
				// Each text box has to line up with its label within 4 pixels either way.
				Assert.InRange(Gui.Get<TextBox>(screen, "txtDocName").Top - Gui.Get<Label>(screen, "label11").Top, -4, 4);
				Assert.InRange(Gui.Get<TextBox>(screen, "txtDataFlowUpload").Top - Gui.Get<Label>(screen, "label1").Top, -4, 4);
			});
			// Clicking Upload with nothing filled in raises a message box, answered with OK, whose
			// returned caption is empty.
			Assert.Equal(string.Empty, Gui.Answer(() => Gui.Get<Button>(screen, "cmdUpload").PerformClick(), "OK"));
			Gui.On(() =>
			{
				Gui.Get<TextBox>(screen, "txtDocName").Text = path;
				Gui.Get<TextBox>(screen, "txtDataFlowUpload").Text = "FRS";
				Gui.Get<Button>(screen, "cmdUpload").PerformClick();
			});
			// The listing finds the document by name, and the document is then loaded again by ID
			// for its bytes and data flow. If nothing matches, uploaded stays null and the next
			// assertion throws.
			NodeBase.NodeDocumentBinary uploaded = null;
			foreach (NodeBase.NodeDocumentBinary doc in tran.GetDocuments())
				if (doc.NodeDocument.name == name)
					uploaded = tran.GetDocuments(doc.documentID);
			Assert.Equal("<upload/>", Encoding.UTF8.GetString(uploaded.dataStream));
			Assert.Equal("FRS", uploaded.dataFlow);

			// Clicking the button again brings back the Document screen, whose grid now lists the
			// upload.
			screen = Gui.Open("cmdDocument", Document.GetInstance);
			Gui.On(() =>
			{
				Assert.Single(((DataTable)Gui.Get<NodeGrid>(screen, "gridDocuments").DataSource).Select("DocumentID = '" + uploaded.documentID + "'"));
				FirstRowIsUncovered(Gui.Get<NodeGrid>(screen, "gridDocuments"));
				screen.LoadDocumentDetail(uploaded.documentID);
				Assert.Equal(name, Gui.Get<Label>(screen, "txtDocDetialName").Text);
				// A fresh upload has no linked transactions yet.
				Assert.Empty(Gui.Get<NodeListView>(screen, "listTrans").Items);
			});

			// The callback runs on the Add Transaction dialog before OK is pressed. It checks only
			// the item whose Tag is the first transaction's ID, so exactly one link is added.
			Gui.Answer(() => Gui.Get<Button>(screen, "cmdAddTrans").PerformClick(), "OK", dialog =>
			{
				foreach (ListViewItem item in Gui.Get<NodeListView>(dialog, "listTransactions").Items)
					item.Checked = (string)item.Tag == first;
			});
			Gui.On(() =>
			{
				NodeListView links = Gui.Get<NodeListView>(screen, "listTrans");
				Assert.Equal(first, links.Items[0].Tag);
				links.Items[0].Selected = true;
				// Double-clicking the link opens the Transaction screen loaded with that
				// transaction and marks its MDI button.
				Gui.DoubleClick(links);
				Assert.Contains(Transaction.GetInstance(), Gui.Mdi.MdiChildren);
				Assert.Equal(first, Gui.Field<NodeTransaction>(Transaction.GetInstance(), "m_tranDetails").TransactionID);
				Assert.Equal(Color.LightGray, Gui.Get<Button>(Gui.Mdi, "cmdTransaction").BackColor);
			});

			// After the confirmed delete, the poll waits until no transaction links to the
			// document any more.
			Gui.Answer(() => Gui.Get<Button>(screen, "cmdDelete").PerformClick(), "OK");
			Assert.True(Gui.Until(() => tran.GetNodeTransactions(uploaded.documentID).Count == 0));
			// Deleting resets the detail label to its initial "Name:" text.
			Gui.On(() => Assert.Equal("Name:", Gui.Get<Label>(screen, "txtMethod").Text));
			Assert.DoesNotContain(tran.GetDocuments(), d => d.documentID == uploaded.documentID);
		}

		/// <summary>
		/// No edit box of the grid sits over a cell its first row shows.
		/// </summary>
		private static void FirstRowIsUncovered(NodeGrid grid)
		{
			// The loop condition makes each control that isn't a visible TextBox run zero times.
			// Each visible edit box is then tested against every column of the first table style
			// in row 0. The grid must have at least one table style, or TableStyles[0] throws.
			foreach (Control box in grid.Controls)
				for (int i = 0; box is TextBox && box.Visible && i < grid.TableStyles[0].GridColumnStyles.Count; i++)
					Assert.False(box.Bounds.IntersectsWith(grid.GetCellBounds(0, i)), "'" + box.Text + "' covers column " + i);
		}

		/// <summary>
		/// Searches the Log screen by user ID, then by a date window that excludes today's entry.
		/// </summary>
		[Fact]
		public void LogScreenFindsEntriesByAccountAndDates()
		{
			string userID = TestNode.Unique("gui");
			string accountID = TestNode.NewAccount(userID, "secret", 10);
			// Writes one log entry under a new account whose unique user ID is the search key.
			new NodeAccount().LogUserRequest(accountID, "Query", "asked by " + userID);

			Log screen = Gui.Open("cmdLog", Log.GetInstance);
			Gui.On(() =>
			{
				Gui.Get<TextBox>(screen, "txtAccount").Text = userID;
				// On this screen the search is started by the button named cmdUpload.
				Gui.Get<Button>(screen, "cmdUpload").PerformClick();
				DataTable found = (DataTable)Gui.Get<NodeGrid>(screen, "grdResults").DataSource;
				// Exactly one row matches the user, and its fourth column holds the logged detail
				// text.
				Assert.Equal("asked by " + userID, Assert.Single(found.Select()).ItemArray[3]);

				// A window from tomorrow to the day after cannot contain the entry logged today,
				// so the result is empty.
				Gui.Get<DateTimePicker>(screen, "dtpAfter").Value = DateTime.Today.AddDays(1);
				Gui.Get<DateTimePicker>(screen, "dtpBefore").Value = DateTime.Today.AddDays(2);
				Gui.Get<Button>(screen, "cmdUpload").PerformClick();
				Assert.Empty(((DataTable)Gui.Get<NodeGrid>(screen, "grdResults").DataSource).Select());
				// Focusing the grid after an empty search must not throw.
				Gui.Get<NodeGrid>(screen, "grdResults").Focus();
			});
		}

		/// <summary>
		/// Creates an account on the Account screen with two services assigned, edits it, tries an
		/// empty save and deletes it.
		/// </summary>
		[Fact]
		public void AccountScreenCreatesEditsAssignsAndDeletes()
		{
			string first = TestNode.NewService(TestNode.Unique("svc"), "Query", "FRS");
			string second = TestNode.NewService(TestNode.Unique("svc"), "Query", "FRS");
			string userID = TestNode.Unique("gui");
			NodeAccount accounts = new NodeAccount();

			Account screen = Gui.Open("cmdAccount", Account.GetInstance);
			Gui.On(() =>
			{
				// New clears the form, so the following fields describe a new account.
				Gui.Get<Button>(screen, "cmdNew").PerformClick();
				Gui.Get<TextBox>(screen, "txtUserID").Text = userID;
				Gui.Get<TextBox>(screen, "txtCredential").Text = "secret";
				Gui.Get<ComboBox>(screen, "cboMethod").SelectedValue = (int)NodeAccount.AuthenticationMethodType.Password;
				// The expiration combo box is bound by value, so 1440 selects the item with that
				// value.
				Gui.Get<ComboBox>(screen, "cboExpiration").SelectedValue = 1440;
				Gui.Get<CheckBox>(screen, "chkActive").Checked = true;
				CheckedListBox services = Gui.Get<CheckedListBox>(screen, "clbServices");
				// Of all the listed services, only the two created for this test are checked, so
				// exactly two get assigned.
				for (int i = 0; i < services.Items.Count; i++)
				{
					string id = ((NodeService)services.Items[i]).ServiceID;
					services.SetItemChecked(i, id == first || id == second);
				}
				Gui.Get<Button>(screen, "cmdSave").PerformClick();
			});
			// The screen does not hand back the new ID, so it is found by the unique user ID.
			string accountID = null;
			foreach (NodeAccount a in accounts.GetNodeAccounts())
				if (a.UserID == userID)
					accountID = a.AccountID;
			NodeAccount saved = accounts.GetNodeAccount(accountID);
			// ExcpirationPeriod is spelled as the engine declares it.
			Assert.Equal(1440, saved.ExcpirationPeriod);
			Assert.Equal(NodeAccount.AuthenticationMethodType.Password, saved.AuthenticationMethod);
			Assert.Equal(2, new NodeService().GetNodeServicesByAccount(accountID).Count);

			Gui.On(() =>
			{
				// After the save the list selects the account it just created, so the next Save
				// edits it.
				Assert.Equal(accountID, Gui.Get<ListBox>(screen, "lstAccounts").SelectedValue);
				Gui.Get<TextBox>(screen, "txtCredential").Text = "changed";
				Gui.Get<CheckBox>(screen, "chkActive").Checked = false;
				Gui.Get<Button>(screen, "cmdSave").PerformClick();
			});
			Assert.Equal("changed", accounts.GetNodeAccount(accountID).Credential);
			Assert.False(accounts.GetNodeAccount(accountID).Active);

			// New followed by Save with empty fields is refused with a message box captioned
			// "NodeAdmin".
			Gui.On(() => Gui.Get<Button>(screen, "cmdNew").PerformClick());
			Assert.Equal("NodeAdmin", Gui.Answer(() => Gui.Get<Button>(screen, "cmdSave").PerformClick(), "OK"));

			Gui.On(() => Gui.Get<ListBox>(screen, "lstAccounts").SelectedValue = accountID);
			Gui.Answer(() => Gui.Get<Button>(screen, "cmdDelete").PerformClick(), "OK");
			// GetNodeAccount returns null once the account is gone; polled because deletion
			// finishes after the click.
			Assert.True(Gui.Until(() => accounts.GetNodeAccount(accountID) == null));
		}

		/// <summary>
		/// Creates, deactivates, imports and deletes services on the Service screen.
		/// </summary>
		[Fact]
		public void ServiceScreenCreatesEditsImportsAndDeletes()
		{
			string name = TestNode.Unique("svc");
			string flow = TestNode.Unique("flow");
			NodeService services = new NodeService();

			Service screen = Gui.Open("cmdService", Service.GetInstance);
			Gui.On(() =>
			{
				Gui.Get<Button>(screen, "cmdNew").PerformClick();
				Gui.Get<TextBox>(screen, "txtName").Text = name;
				Gui.Get<ComboBox>(screen, "cboType").Text = "Query";
				Gui.Get<TextBox>(screen, "txtDataFlow").Text = "FRS";
				Gui.Get<TextBox>(screen, "txtDescription").Text = "made on the screen";
				Gui.Get<CheckBox>(screen, "chkActive").Checked = true;
				Gui.Get<Button>(screen, "cmdSave").PerformClick();
			});
			// GetServices lists only active services, so the new one appears here and drops out
			// after it is deactivated.
			Assert.Contains(name, services.GetServices("Query"));

			Gui.On(() =>
			{
				Gui.Get<CheckBox>(screen, "chkActive").Checked = false;
				Gui.Get<Button>(screen, "cmdSave").PerformClick();
			});
			Assert.DoesNotContain(name, services.GetServices("Query"));

			Gui.On(() =>
			{
				// Imports the node's own WSDL from externalURL with "?wsdl" under a unique data
				// flow, so only the imported services carry that flow.
				Gui.Get<Button>(screen, "cmdNew").PerformClick();
				Gui.Get<ComboBox>(screen, "cboType").Text = "Interfaces";
				Gui.Get<TextBox>(screen, "txtDataFlow").Text = flow;
				Gui.Get<TextBox>(screen, "txtDataSource").Text = new NodeAccount().externalURL + "?wsdl";
				Gui.Get<Button>(screen, "cmdImport").PerformClick();
			});
			// Joins the names of the imported services, each followed by a space, so Contains
			// checks whole names.
			string imported = string.Empty;
			foreach (NodeService s in services.GetNodeServices())
				if (s.DataFlow == flow)
					imported += s.ServiceName + " ";
			foreach (string method in new string[] { "NodePing", "Authenticate", "GetServices", "Submit", "Notify", "Solicit", "Query", "Execute", "GetStatus", "Download" })
				Assert.Contains(method + " ", imported);
			// The trailing space makes Split return one more element than there are names; "A B "
			// gives 3 parts, which means 2 names. This allows exactly ten imports.
			Assert.Equal(10, imported.Split(' ').Length - 1);

			string id = null;
			foreach (NodeService s in services.GetNodeServices())
				if (s.ServiceName == name)
					id = s.ServiceID;
			Gui.On(() => Gui.Get<ListBox>(screen, "lstServices").SelectedValue = id);
			Gui.Answer(() => Gui.Get<Button>(screen, "cmdDelete").PerformClick(), "OK");
			// The poll succeeds once loading by the deleted ID no longer fills ServiceID with that
			// ID.
			Assert.True(Gui.Until(() => { NodeService read = new NodeService(); read.GetNodeServiceData(id, string.Empty); return read.ServiceID != id; }));
		}
	}
}
