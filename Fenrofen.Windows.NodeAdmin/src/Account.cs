/*
 * Edits the node's accounts and the services each one may call. On load it binds the method and
 * expiration lists and the service checklist, then the account list. Selecting an account fills
 * the detail fields and checks its allowed services. An empty m_accountID marks a new, unsaved
 * account, and Save and Delete both branch on it. Save creates or updates the account, assigns the
 * checked services, then reloads the list and reselects the saved account.
 */
namespace Fenrofen.Windows.NodeAdmin
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Fenrofen.Web.NodeEngine;

	/// <summary>
	/// The node's accounts: their details and the services each account may call.
	/// </summary>
	public class Account : Fenrofen.Windows.NodeAdmin.BaseForm
	{
		private System.Windows.Forms.GroupBox grpAccounts;
		private System.Windows.Forms.ListBox lstAccounts;
		private System.Windows.Forms.GroupBox grpDetail;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox txtUserID;
		private System.Windows.Forms.TextBox txtCredential;
		private System.Windows.Forms.ComboBox cboMethod;
		private System.Windows.Forms.ComboBox cboExpiration;
		private System.Windows.Forms.CheckBox chkActive;
		private System.Windows.Forms.Label txtCreatedOn;
		private System.Windows.Forms.Label txtLastModifiedOn;
		private System.Windows.Forms.GroupBox grpServices;
		private System.Windows.Forms.CheckedListBox clbServices;
		private System.Windows.Forms.Button cmdNew;
		private System.Windows.Forms.Button cmdSave;
		private System.Windows.Forms.Button cmdDelete;
		private Fenrofen.Web.NodeEngine.NodeAccount m_account;
		private Fenrofen.Web.NodeEngine.NodeService m_service;
		/// <summary>
		/// Empty means the form holds a new account. Otherwise it is the id of the account shown,
		/// which Save updates and Delete removes.
		/// </summary>
		private string m_accountID = string.Empty;
		/// <summary>
		/// Overwritten by each constructor call, so it always refers to the latest Account form.
		/// </summary>
		private static Account frmInstance;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Returns the most recently constructed Account form, or null before one exists.
		/// </summary>
		public static Account GetInstance()
		{
			return frmInstance;
		}

		public Account()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			frmInstance = this;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.grpAccounts = new System.Windows.Forms.GroupBox();
			this.lstAccounts = new System.Windows.Forms.ListBox();
			this.grpDetail = new System.Windows.Forms.GroupBox();
			this.txtLastModifiedOn = new System.Windows.Forms.Label();
			this.txtCreatedOn = new System.Windows.Forms.Label();
			this.chkActive = new System.Windows.Forms.CheckBox();
			this.cboExpiration = new System.Windows.Forms.ComboBox();
			this.cboMethod = new System.Windows.Forms.ComboBox();
			this.txtCredential = new System.Windows.Forms.TextBox();
			this.txtUserID = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.grpServices = new System.Windows.Forms.GroupBox();
			this.clbServices = new System.Windows.Forms.CheckedListBox();
			this.cmdNew = new System.Windows.Forms.Button();
			this.cmdSave = new System.Windows.Forms.Button();
			this.cmdDelete = new System.Windows.Forms.Button();
			this.grpAccounts.SuspendLayout();
			this.grpDetail.SuspendLayout();
			this.grpServices.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpAccounts
			// 
			this.grpAccounts.Controls.Add(this.lstAccounts);
			this.grpAccounts.Location = new System.Drawing.Point(8, 8);
			this.grpAccounts.Name = "grpAccounts";
			this.grpAccounts.Size = new System.Drawing.Size(240, 400);
			this.grpAccounts.TabIndex = 0;
			this.grpAccounts.TabStop = false;
			this.grpAccounts.Text = "Accounts";
			// 
			// lstAccounts
			// 
			this.lstAccounts.Location = new System.Drawing.Point(8, 20);
			this.lstAccounts.Name = "lstAccounts";
			this.lstAccounts.Size = new System.Drawing.Size(224, 368);
			this.lstAccounts.TabIndex = 0;
			this.lstAccounts.SelectedIndexChanged += new System.EventHandler(this.lstAccounts_SelectedIndexChanged);
			// 
			// grpDetail
			// 
			this.grpDetail.Controls.Add(this.txtLastModifiedOn);
			this.grpDetail.Controls.Add(this.txtCreatedOn);
			this.grpDetail.Controls.Add(this.chkActive);
			this.grpDetail.Controls.Add(this.cboExpiration);
			this.grpDetail.Controls.Add(this.cboMethod);
			this.grpDetail.Controls.Add(this.txtCredential);
			this.grpDetail.Controls.Add(this.txtUserID);
			this.grpDetail.Controls.Add(this.label6);
			this.grpDetail.Controls.Add(this.label5);
			this.grpDetail.Controls.Add(this.label4);
			this.grpDetail.Controls.Add(this.label3);
			this.grpDetail.Controls.Add(this.label2);
			this.grpDetail.Controls.Add(this.label1);
			this.grpDetail.Location = new System.Drawing.Point(256, 8);
			this.grpDetail.Name = "grpDetail";
			this.grpDetail.Size = new System.Drawing.Size(456, 200);
			this.grpDetail.TabIndex = 1;
			this.grpDetail.TabStop = false;
			this.grpDetail.Text = "Account Details";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "User ID:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtUserID
			// 
			this.txtUserID.Location = new System.Drawing.Point(136, 21);
			this.txtUserID.Name = "txtUserID";
			this.txtUserID.Size = new System.Drawing.Size(304, 21);
			this.txtUserID.TabIndex = 1;
			this.txtUserID.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 50);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(120, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "Credential:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtCredential
			// 
			this.txtCredential.Location = new System.Drawing.Point(136, 47);
			this.txtCredential.Name = "txtCredential";
			this.txtCredential.Size = new System.Drawing.Size(304, 21);
			this.txtCredential.TabIndex = 3;
			this.txtCredential.Text = "";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 76);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(120, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "Authentication:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cboMethod
			// 
			this.cboMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboMethod.Location = new System.Drawing.Point(136, 73);
			this.cboMethod.Name = "cboMethod";
			this.cboMethod.Size = new System.Drawing.Size(160, 21);
			this.cboMethod.TabIndex = 5;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 102);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(120, 16);
			this.label4.TabIndex = 6;
			this.label4.Text = "Token expiration:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cboExpiration
			// 
			this.cboExpiration.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboExpiration.Location = new System.Drawing.Point(136, 99);
			this.cboExpiration.Name = "cboExpiration";
			this.cboExpiration.Size = new System.Drawing.Size(160, 21);
			this.cboExpiration.TabIndex = 7;
			// 
			// chkActive
			// 
			this.chkActive.Location = new System.Drawing.Point(136, 125);
			this.chkActive.Name = "chkActive";
			this.chkActive.Size = new System.Drawing.Size(160, 20);
			this.chkActive.TabIndex = 8;
			this.chkActive.Text = "Active";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 150);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(120, 16);
			this.label5.TabIndex = 9;
			this.label5.Text = "Created on:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtCreatedOn
			// 
			this.txtCreatedOn.Location = new System.Drawing.Point(136, 150);
			this.txtCreatedOn.Name = "txtCreatedOn";
			this.txtCreatedOn.Size = new System.Drawing.Size(304, 16);
			this.txtCreatedOn.TabIndex = 10;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 172);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(120, 16);
			this.label6.TabIndex = 11;
			this.label6.Text = "Last modified on:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtLastModifiedOn
			// 
			this.txtLastModifiedOn.Location = new System.Drawing.Point(136, 172);
			this.txtLastModifiedOn.Name = "txtLastModifiedOn";
			this.txtLastModifiedOn.Size = new System.Drawing.Size(304, 16);
			this.txtLastModifiedOn.TabIndex = 12;
			// 
			// grpServices
			// 
			this.grpServices.Controls.Add(this.clbServices);
			this.grpServices.Location = new System.Drawing.Point(256, 216);
			this.grpServices.Name = "grpServices";
			this.grpServices.Size = new System.Drawing.Size(456, 160);
			this.grpServices.TabIndex = 2;
			this.grpServices.TabStop = false;
			this.grpServices.Text = "Allowed Services";
			// 
			// clbServices
			// 
			this.clbServices.CheckOnClick = true;
			this.clbServices.Location = new System.Drawing.Point(8, 20);
			this.clbServices.Name = "clbServices";
			this.clbServices.Size = new System.Drawing.Size(440, 132);
			this.clbServices.TabIndex = 0;
			// 
			// cmdNew
			// 
			this.cmdNew.Location = new System.Drawing.Point(456, 384);
			this.cmdNew.Name = "cmdNew";
			this.cmdNew.Size = new System.Drawing.Size(80, 23);
			this.cmdNew.TabIndex = 3;
			this.cmdNew.Text = "New";
			this.cmdNew.Click += new System.EventHandler(this.cmdNew_Click);
			// 
			// cmdSave
			// 
			this.cmdSave.Location = new System.Drawing.Point(544, 384);
			this.cmdSave.Name = "cmdSave";
			this.cmdSave.Size = new System.Drawing.Size(80, 23);
			this.cmdSave.TabIndex = 4;
			this.cmdSave.Text = "Save";
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			// 
			// cmdDelete
			// 
			this.cmdDelete.Location = new System.Drawing.Point(632, 384);
			this.cmdDelete.Name = "cmdDelete";
			this.cmdDelete.Size = new System.Drawing.Size(80, 23);
			this.cmdDelete.TabIndex = 5;
			this.cmdDelete.Text = "Delete";
			this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
			// 
			// Account
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(720, 416);
			this.Controls.Add(this.cmdDelete);
			this.Controls.Add(this.cmdSave);
			this.Controls.Add(this.cmdNew);
			this.Controls.Add(this.grpServices);
			this.Controls.Add(this.grpDetail);
			this.Controls.Add(this.grpAccounts);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "Account";
			this.Text = "Node Accounts";
			this.Load += new System.EventHandler(this.Account_Load);
			this.grpAccounts.ResumeLayout(false);
			this.grpDetail.ResumeLayout(false);
			this.grpServices.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void Account_Load(object sender, System.EventArgs e)
		{
			m_account = new Fenrofen.Web.NodeEngine.NodeAccount();
			m_service = new Fenrofen.Web.NodeEngine.NodeService();
			// The combos and checklist are bound before LoadAccounts. ClearAccount sets
			// SelectedIndex 0 on both combos, which needs items to exist.
			cboMethod.DataSource = m_account.GetAuthenticationMethodTypes();
			// Each item shows its ValueField, and SelectedValue yields its KeyField, which Save
			// reads back.
			cboMethod.DisplayMember = "ValueField";
			cboMethod.ValueMember = "KeyField";
			cboExpiration.DataSource = m_account.GetExpPeriods();
			cboExpiration.DisplayMember = "ValueField";
			cboExpiration.ValueMember = "KeyField";
			// Bound once here; the checks on these items are reset for every selected account.
			clbServices.DataSource = m_service.GetNodeServices();
			clbServices.DisplayMember = "ServiceNameWithType";
			clbServices.ValueMember = "ServiceID";
			LoadAccounts(string.Empty);
		}

		/// <summary>
		/// Rebinds the account list and selects accountID, or nothing (a new account) when it is empty.
		/// </summary>
		private void LoadAccounts(string accountID)
		{
			// Rebinding can select an item on its own. That is why the empty-id branch below sets
			// SelectedIndex to -1 before clearing.
			lstAccounts.DataSource = m_account.GetNodeAccounts();
			lstAccounts.DisplayMember = "UserIDWithStatus";
			lstAccounts.ValueMember = "AccountID";
			// An empty id puts the form in new-account mode. Otherwise, selecting by value raises
			// SelectedIndexChanged, which fills the details.
			if(accountID == string.Empty)
			{
				lstAccounts.SelectedIndex = -1;
				ClearAccount();
			}
			else
				lstAccounts.SelectedValue = accountID;
		}

		private void lstAccounts_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			NodeAccount account = lstAccounts.SelectedItem as NodeAccount;
			// SelectedItem is null when the selection is cleared, as in LoadAccounts with an empty
			// id. Returning here lets ClearAccount's values stand.
			if(account == null)
				return;
			m_accountID = account.AccountID;
			// UpdateNodeAccount keeps the user id, so it can only be typed for a new account.
			txtUserID.Text = account.UserID;
			// UpdateNodeAccount is not given a user id, so the field is only editable for new
			// accounts.
			txtUserID.ReadOnly = true;
			txtCredential.Text = account.Credential;
			// The combo's values are ints, so the enum is cast to match; Save casts it back.
			cboMethod.SelectedValue = (int)account.AuthenticationMethod;
			cboExpiration.SelectedValue = account.ExcpirationPeriod;
			chkActive.Checked = account.Active;
			txtCreatedOn.Text = account.CreatedOn.ToString();
			txtLastModifiedOn.Text = account.LastModifiedOn.ToString();

			// Item i is checked only if its ServiceID is in the allowed collection. With 5
			// services of which 2 are allowed, 2 end up checked. Every other item is unchecked,
			// which also drops checks left from the previous account.
			NodeServiceCollection allowed = m_service.GetNodeServicesByAccount(m_accountID);
			for(int i = 0; i < clbServices.Items.Count; i++)
			{
				bool isAllowed = false;
				foreach(NodeService service in allowed)
				{
					if(service.ServiceID == ((NodeService)clbServices.Items[i]).ServiceID)
						isAllowed = true;
				}
				clbServices.SetItemChecked(i, isAllowed);
			}
		}

		private void ClearAccount()
		{
			m_accountID = string.Empty;
			txtUserID.Text = "";
			txtUserID.ReadOnly = false;
			txtCredential.Text = "";
			// Index 0 is the first entry of each bound list, the default for a new account.
			cboMethod.SelectedIndex = 0;
			cboExpiration.SelectedIndex = 0;
			chkActive.Checked = false;
			txtCreatedOn.Text = "";
			txtLastModifiedOn.Text = "";
			for(int i = 0; i < clbServices.Items.Count; i++)
				clbServices.SetItemChecked(i, false);
		}

		private void cmdNew_Click(object sender, System.EventArgs e)
		{
			LoadAccounts(string.Empty);
			txtUserID.Focus();
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			// The combo value is unboxed to int and then converted back to the enum.
			NodeAccount.AuthenticationMethodType method = (NodeAccount.AuthenticationMethodType)(int)cboMethod.SelectedValue;
			int period = (int)cboExpiration.SelectedValue;
			string accountID;
			// A new account is created with the typed user id. An existing one is updated by id,
			// and its user id is kept.
			if(m_accountID == string.Empty)
				accountID = m_account.CreateNodeAccount(txtUserID.Text, txtCredential.Text, method, period, chkActive.Checked);
			else
				accountID = m_account.UpdateNodeAccount(m_accountID, txtCredential.Text, method, period, chkActive.Checked);
			// An empty id means the save failed. Services are then not assigned, and the entered
			// values stay on screen.
			if(accountID == string.Empty)
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show(this, "The account could not be saved.", DEFAULT_MESSAGE_CAPTION);
				return;
			}

			// One ServiceID per checked item; with none checked, the array is empty.
			string[] serviceIDs = new string[clbServices.CheckedItems.Count];
			for(int i = 0; i < serviceIDs.Length; i++)
				serviceIDs[i] = ((NodeService)clbServices.CheckedItems[i]).ServiceID;
			m_account.AssignNodeService(accountID, serviceIDs);
			// Reloads the list and reselects the saved account, so its stored dates and status are
			// shown.
			LoadAccounts(accountID);
			Cursor.Current = Cursors.Default;
		}

		private void cmdDelete_Click(object sender, System.EventArgs e)
		{
			// With no account selected there is nothing to delete.
			if(m_accountID == string.Empty)
				return;
			System.Windows.Forms.DialogResult result;
			result = MessageBox.Show("Are you sure you want to delete this account?", DEFAULT_MESSAGE_CAPTION,
				System.Windows.Forms.MessageBoxButtons.OKCancel);

			if(result == System.Windows.Forms.DialogResult.OK)
			{
				Cursor.Current = Cursors.WaitCursor;
				m_account.DeleteNodeAccount(m_accountID);
				// After deletion the form returns to new-account mode.
				LoadAccounts(string.Empty);
				Cursor.Current = Cursors.Default;
			}
		}
	}
}
