/*
 * Edits which transactions are linked to one document. LoadAssociations must run before the dialog
 * is shown. It keeps the current linked ids and builds one row per transaction, storing the
 * transaction id in the row's Tag and checking linked rows. OK compares each row's check with that
 * original list, saving links that were added and deleting ones that were removed, then closes
 * with OK. Cancel closes without writing anything.
 */
namespace Fenrofen.Windows.NodeAdmin
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Fenrofen.Web.NodeEngine;

	/// <summary>
	/// Lists every transaction with a check box; the checked ones are linked to the document on OK.
	/// </summary>
	public class DocumentTransaction : Fenrofen.Windows.NodeAdmin.BaseForm
	{
		private System.Windows.Forms.Label label1;
		private Fenrofen.Windows.NodeAdmin.NodeListView listTransactions;
		private System.Windows.Forms.ColumnHeader colUser;
		private System.Windows.Forms.ColumnHeader colDataFlow;
		private System.Windows.Forms.ColumnHeader colCreatedOn;
		private System.Windows.Forms.ColumnHeader colMethod;
		private System.Windows.Forms.ColumnHeader colStatus;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;
		private Fenrofen.Web.NodeEngine.NodeTransaction m_tran;
		/// <summary>
		/// Snapshot of the links taken at load time, the baseline OK compares against.
		/// </summary>
		private string[] m_linkedIDs;
		private string m_documentID;
		private string m_tempPath;
		private System.ComponentModel.IContainer components;

		public DocumentTransaction()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.listTransactions = new Fenrofen.Windows.NodeAdmin.NodeListView(this.components);
			this.colUser = new System.Windows.Forms.ColumnHeader();
			this.colDataFlow = new System.Windows.Forms.ColumnHeader();
			this.colCreatedOn = new System.Windows.Forms.ColumnHeader();
			this.colMethod = new System.Windows.Forms.ColumnHeader();
			this.colStatus = new System.Windows.Forms.ColumnHeader();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(504, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Checked transactions are linked to this document:";
			// 
			// listTransactions
			// 
			this.listTransactions.CheckBoxes = true;
			this.listTransactions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.colUser,
																							   this.colDataFlow,
																							   this.colCreatedOn,
																							   this.colMethod,
																							   this.colStatus});
			this.listTransactions.FullRowSelect = true;
			this.listTransactions.GridLines = true;
			this.listTransactions.Location = new System.Drawing.Point(8, 28);
			this.listTransactions.MultiSelect = false;
			this.listTransactions.Name = "listTransactions";
			this.listTransactions.Size = new System.Drawing.Size(504, 232);
			this.listTransactions.TabIndex = 1;
			this.listTransactions.View = System.Windows.Forms.View.Details;
			// 
			// colUser
			// 
			this.colUser.Text = "User";
			this.colUser.Width = 120;
			// 
			// colDataFlow
			// 
			this.colDataFlow.Text = "Dataflow";
			this.colDataFlow.Width = 100;
			// 
			// colCreatedOn
			// 
			this.colCreatedOn.Text = "Created On";
			this.colCreatedOn.Width = 90;
			// 
			// colMethod
			// 
			this.colMethod.Text = "Method";
			this.colMethod.Width = 90;
			// 
			// colStatus
			// 
			this.colStatus.Text = "Status";
			this.colStatus.Width = 80;
			// 
			// cmdOK
			// 
			this.cmdOK.Location = new System.Drawing.Point(352, 268);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(75, 23);
			this.cmdOK.TabIndex = 2;
			this.cmdOK.Text = "OK";
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(437, 268);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(75, 23);
			this.cmdCancel.TabIndex = 3;
			this.cmdCancel.Text = "Cancel";
			// 
			// DocumentTransaction
			// 
			this.AcceptButton = this.cmdOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(520, 299);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.listTransactions);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DocumentTransaction";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Document Transactions";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Must be called before the dialog is shown, since OK relies on m_tran and m_linkedIDs
		/// being set here.
		/// </summary>
		public void LoadAssociations(string[] linkedTransactionIds, string documentID, string tempPath)
		{
			m_linkedIDs		= linkedTransactionIds;
			m_documentID	= documentID;
			m_tempPath		= tempPath;
			m_tran			= new NodeTransaction();

			listTransactions.Items.Clear();
			ListViewItem lv;

			foreach(NodeTransaction nt in m_tran.GetNodeTransactions(string.Empty, string.Empty))
			{
				lv				= new ListViewItem(nt.UserID);
				// The id is kept in Tag because no column shows it and OK needs it.
				lv.Tag			= nt.TransactionID;
				lv.SubItems.Add(nt.DataFlow);
				lv.SubItems.Add(nt.CreatedOn.ToShortDateString());
				lv.SubItems.Add(nt.MethodName);
				lv.SubItems.Add(nt.Status);
				lv.Checked		= IsLinked(nt.TransactionID);
				listTransactions.Items.Add(lv);
			}
		}

		private bool IsLinked(string transactionID)
		{
			// Linear search. m_linkedIDs must not be null, or Array.IndexOf throws
			// ArgumentNullException, so pass an empty array when nothing is linked.
			return Array.IndexOf(m_linkedIDs, transactionID) >= 0;
		}

		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			// Only the items whose check changed are saved.
			foreach(ListViewItem item in listTransactions.Items)
			{
				// Say the links were {A, B} and the user checks A and C. Then C is saved, B is
				// deleted, and A is left untouched.
				string transactionID = item.Tag.ToString();
				if(item.Checked && !IsLinked(transactionID))
					m_tran.SaveTransactionDocument(m_documentID, transactionID);
				else if(!item.Checked && IsLinked(transactionID))
					m_tran.DeleteTransactionDocument(m_documentID, transactionID);
			}
			Cursor.Current = Cursors.Default;
			// The caller sees OK only after every change has been written.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
