/*
 * A Windows Forms child window lists node transactions in a grid, shows the selected transaction's
 * details and documents below it, and lets the user change its status, delete it, start
 * processing, or save, open and delete its documents. On load, m_tran is created and the status
 * list is bound, then LoadTransactions copies the result of GetNodeTransactions into a DataTable
 * bound to the grid. A click on a grid cell reads the hidden ID from column 0 and passes it to
 * LoadTransactionDetail, which sets m_tranDetails and fills the labels, the status box and the
 * document list. The action handlers work on m_tranDetails through m_tran and then reload the
 * grid, the details or both, so m_tranDetails is the shared "current selection" that most buttons
 * depend on.
 */
namespace Fenrofen.Windows.NodeAdmin
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;
	using Fenrofen.Web.NodeEngine;
	
	/// <summary>
	/// Summary description for Transaction.
	/// </summary>
	public class Transaction : Fenrofen.Windows.NodeAdmin.BaseForm
	{
		private System.Windows.Forms.GroupBox grpNew;
		/// <summary>
		/// Service object for every query and update on this form. It is null until the Load event,
		/// so nothing that touches it may run before Transaction_Load.
		/// </summary>
		private Fenrofen.Web.NodeEngine.NodeTransaction m_tran;
		/// <summary>
		/// The transaction shown in the detail panel. It is null before the first grid click and
		/// again after a delete, and the Save, Process and Delete buttons check it before acting.
		/// </summary>
		private Fenrofen.Web.NodeEngine.NodeTransaction m_tranDetails;
		private System.Windows.Forms.OpenFileDialog opfDialog;
		private System.Windows.Forms.CheckBox chkPendingOnly;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox grpDetail;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label txtMethod;
		private System.Windows.Forms.Label lblParamas;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox cboStatus;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label txtParameters;
		private System.Windows.Forms.Label txtMethodName;
		private System.Windows.Forms.Label txtCreatedOn;
		private System.Windows.Forms.Label txtProcessedOn;
		private System.Windows.Forms.Label txtAccountName;
		private System.Windows.Forms.Label txtDataFlow;
		private System.Windows.Forms.Button cmdSaveStatus;
		private NodeGrid gridTransactions;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle2;
		private System.Windows.Forms.Button cmdProcess;
		private System.Windows.Forms.TextBox txtReturnURL;
		private System.Windows.Forms.ImageList imgList;
		private System.Windows.Forms.ContextMenu cmDocs;
		private System.Windows.Forms.MenuItem cmSaveAs;
		private System.Windows.Forms.MenuItem cmDelete;
		private System.Windows.Forms.Button cmdDelete;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle3;
		private NodeListView listDocs;
		private System.Windows.Forms.ColumnHeader colDocName;
		private System.Windows.Forms.ColumnHeader colType;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle4;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle5;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle6;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle7;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle8;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle9;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle10;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle11;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle12;
		/// <summary>
		/// Static, so all instances share one slot. Dispose does not clear it, so a caller of
		/// GetInstance should check IsDisposed, as listDocs_DoubleClick does for Document.
		/// </summary>
		private static Transaction frmInstance;
		
		/// <summary>
		/// Returns the most recently constructed Transaction form, or null before one exists.
		/// </summary>
		public static Transaction GetInstance()
		{
			return frmInstance;
		}

		/// <summary>
		/// Only builds the controls; no data is fetched until the Load event fires.
		/// </summary>
		public Transaction()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Records this form so other forms can reach it through GetInstance.
			frmInstance = this;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// disposing is true for an explicit Dispose call, when the designer container and the
			// components it owns are released; on the finalizer path only the base cleanup runs.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Transaction));
			this.grpNew = new System.Windows.Forms.GroupBox();
			this.dataGridTableStyle12 = new System.Windows.Forms.DataGridTableStyle();
			this.gridTransactions = new NodeGrid();
			this.dataGridTableStyle11 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle10 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle9 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle8 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle7 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle6 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle5 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle4 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle3 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle2 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
			this.chkPendingOnly = new System.Windows.Forms.CheckBox();
			this.opfDialog = new System.Windows.Forms.OpenFileDialog();
			this.grpDetail = new System.Windows.Forms.GroupBox();
			this.txtReturnURL = new System.Windows.Forms.TextBox();
			this.cmdProcess = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.listDocs = new NodeListView(this.components);
			this.colDocName = new System.Windows.Forms.ColumnHeader();
			this.colType = new System.Windows.Forms.ColumnHeader();
			this.cmdDelete = new System.Windows.Forms.Button();
			this.txtDataFlow = new System.Windows.Forms.Label();
			this.txtAccountName = new System.Windows.Forms.Label();
			this.txtProcessedOn = new System.Windows.Forms.Label();
			this.txtParameters = new System.Windows.Forms.Label();
			this.txtCreatedOn = new System.Windows.Forms.Label();
			this.txtMethodName = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.cboStatus = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.lblParamas = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.cmdSaveStatus = new System.Windows.Forms.Button();
			this.txtMethod = new System.Windows.Forms.Label();
			this.imgList = new System.Windows.Forms.ImageList(this.components);
			this.cmDocs = new System.Windows.Forms.ContextMenu();
			this.cmSaveAs = new System.Windows.Forms.MenuItem();
			this.cmDelete = new System.Windows.Forms.MenuItem();
			this.grpNew.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridTransactions)).BeginInit();
			this.grpDetail.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpNew
			// 
			this.grpNew.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.grpNew.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.gridTransactions,
																				 this.chkPendingOnly});
			this.grpNew.Location = new System.Drawing.Point(5, 5);
			this.grpNew.Name = "grpNew";
			this.grpNew.Size = new System.Drawing.Size(770, 183);
			this.grpNew.TabIndex = 0;
			this.grpNew.TabStop = false;
			this.grpNew.Text = "Node Transactions";
			// 
			// dataGridTableStyle12
			// 
			this.dataGridTableStyle12.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridTableStyle12.DataGrid = this.gridTransactions;
			this.dataGridTableStyle12.HeaderBackColor = System.Drawing.Color.Black;
			this.dataGridTableStyle12.HeaderForeColor = System.Drawing.Color.White;
			this.dataGridTableStyle12.MappingName = "";
			this.dataGridTableStyle12.ReadOnly = true;
			this.dataGridTableStyle12.RowHeadersVisible = false;
			this.dataGridTableStyle12.SelectionBackColor = System.Drawing.Color.Brown;
			// 
			// gridTransactions
			// 
			this.gridTransactions.AllowNavigation = false;
			this.gridTransactions.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.gridTransactions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.gridTransactions.BackColor = System.Drawing.Color.Gainsboro;
			this.gridTransactions.BackgroundColor = System.Drawing.Color.DarkGray;
			this.gridTransactions.CaptionBackColor = System.Drawing.Color.Olive;
			this.gridTransactions.CaptionFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.gridTransactions.CaptionForeColor = System.Drawing.Color.Black;
			this.gridTransactions.CaptionText = "Log Query Results";
			this.gridTransactions.CausesValidation = false;
			this.gridTransactions.DataMember = "";
			this.gridTransactions.FlatMode = true;
			this.gridTransactions.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.gridTransactions.ForeColor = System.Drawing.Color.Black;
			this.gridTransactions.GridLineColor = System.Drawing.Color.Silver;
			this.gridTransactions.HeaderBackColor = System.Drawing.Color.Black;
			this.gridTransactions.HeaderFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.gridTransactions.HeaderForeColor = System.Drawing.Color.White;
			this.gridTransactions.LinkColor = System.Drawing.Color.DarkSlateBlue;
			this.gridTransactions.Location = new System.Drawing.Point(10, 22);
			this.gridTransactions.Name = "gridTransactions";
			this.gridTransactions.ParentRowsBackColor = System.Drawing.Color.LightGray;
			this.gridTransactions.ParentRowsForeColor = System.Drawing.Color.Black;
			this.gridTransactions.ParentRowsVisible = false;
			this.gridTransactions.PreferredColumnWidth = 100;
			this.gridTransactions.ReadOnly = true;
			this.gridTransactions.RowHeadersVisible = false;
			this.gridTransactions.SelectionBackColor = System.Drawing.Color.Brown;
			this.gridTransactions.SelectionForeColor = System.Drawing.Color.White;
			this.gridTransactions.Size = new System.Drawing.Size(748, 134);
			this.gridTransactions.TabIndex = 1;
			this.gridTransactions.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridTransactions_MouseUp);
			// 
			// dataGridTableStyle11
			// 
			this.dataGridTableStyle11.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridTableStyle11.DataGrid = this.gridTransactions;
			this.dataGridTableStyle11.HeaderBackColor = System.Drawing.Color.Black;
			this.dataGridTableStyle11.HeaderForeColor = System.Drawing.Color.White;
			this.dataGridTableStyle11.MappingName = "";
			this.dataGridTableStyle11.ReadOnly = true;
			this.dataGridTableStyle11.RowHeadersVisible = false;
			this.dataGridTableStyle11.SelectionBackColor = System.Drawing.Color.Brown;
			// 
			// dataGridTableStyle10
			// 
			this.dataGridTableStyle10.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridTableStyle10.DataGrid = this.gridTransactions;
			this.dataGridTableStyle10.HeaderBackColor = System.Drawing.Color.Black;
			this.dataGridTableStyle10.HeaderForeColor = System.Drawing.Color.White;
			this.dataGridTableStyle10.MappingName = "";
			this.dataGridTableStyle10.ReadOnly = true;
			this.dataGridTableStyle10.RowHeadersVisible = false;
			this.dataGridTableStyle10.SelectionBackColor = System.Drawing.Color.Brown;
			// 
			// dataGridTableStyle9
			// 
			this.dataGridTableStyle9.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridTableStyle9.DataGrid = this.gridTransactions;
			this.dataGridTableStyle9.HeaderBackColor = System.Drawing.Color.Black;
			this.dataGridTableStyle9.HeaderForeColor = System.Drawing.Color.White;
			this.dataGridTableStyle9.MappingName = "";
			this.dataGridTableStyle9.ReadOnly = true;
			this.dataGridTableStyle9.RowHeadersVisible = false;
			this.dataGridTableStyle9.SelectionBackColor = System.Drawing.Color.Brown;
			// 
			// dataGridTableStyle8
			// 
			this.dataGridTableStyle8.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridTableStyle8.DataGrid = this.gridTransactions;
			this.dataGridTableStyle8.HeaderBackColor = System.Drawing.Color.Black;
			this.dataGridTableStyle8.HeaderForeColor = System.Drawing.Color.White;
			this.dataGridTableStyle8.MappingName = "";
			this.dataGridTableStyle8.ReadOnly = true;
			this.dataGridTableStyle8.RowHeadersVisible = false;
			this.dataGridTableStyle8.SelectionBackColor = System.Drawing.Color.Brown;
			// 
			// dataGridTableStyle7
			// 
			this.dataGridTableStyle7.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridTableStyle7.DataGrid = this.gridTransactions;
			this.dataGridTableStyle7.HeaderBackColor = System.Drawing.Color.Black;
			this.dataGridTableStyle7.HeaderForeColor = System.Drawing.Color.White;
			this.dataGridTableStyle7.MappingName = "";
			this.dataGridTableStyle7.ReadOnly = true;
			this.dataGridTableStyle7.RowHeadersVisible = false;
			this.dataGridTableStyle7.SelectionBackColor = System.Drawing.Color.Brown;
			// 
			// dataGridTableStyle6
			// 
			this.dataGridTableStyle6.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridTableStyle6.DataGrid = this.gridTransactions;
			this.dataGridTableStyle6.HeaderBackColor = System.Drawing.Color.Black;
			this.dataGridTableStyle6.HeaderForeColor = System.Drawing.Color.White;
			this.dataGridTableStyle6.MappingName = "";
			this.dataGridTableStyle6.ReadOnly = true;
			this.dataGridTableStyle6.RowHeadersVisible = false;
			this.dataGridTableStyle6.SelectionBackColor = System.Drawing.Color.Brown;
			// 
			// dataGridTableStyle5
			// 
			this.dataGridTableStyle5.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridTableStyle5.DataGrid = this.gridTransactions;
			this.dataGridTableStyle5.HeaderBackColor = System.Drawing.Color.Black;
			this.dataGridTableStyle5.HeaderForeColor = System.Drawing.Color.White;
			this.dataGridTableStyle5.MappingName = "";
			this.dataGridTableStyle5.ReadOnly = true;
			this.dataGridTableStyle5.RowHeadersVisible = false;
			this.dataGridTableStyle5.SelectionBackColor = System.Drawing.Color.Brown;
			// 
			// dataGridTableStyle4
			// 
			this.dataGridTableStyle4.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridTableStyle4.DataGrid = this.gridTransactions;
			this.dataGridTableStyle4.HeaderBackColor = System.Drawing.Color.Black;
			this.dataGridTableStyle4.HeaderForeColor = System.Drawing.Color.White;
			this.dataGridTableStyle4.MappingName = "";
			this.dataGridTableStyle4.ReadOnly = true;
			this.dataGridTableStyle4.RowHeadersVisible = false;
			this.dataGridTableStyle4.SelectionBackColor = System.Drawing.Color.Brown;
			// 
			// dataGridTableStyle3
			// 
			this.dataGridTableStyle3.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridTableStyle3.DataGrid = this.gridTransactions;
			this.dataGridTableStyle3.HeaderBackColor = System.Drawing.Color.Black;
			this.dataGridTableStyle3.HeaderForeColor = System.Drawing.Color.White;
			this.dataGridTableStyle3.MappingName = "";
			this.dataGridTableStyle3.ReadOnly = true;
			this.dataGridTableStyle3.RowHeadersVisible = false;
			this.dataGridTableStyle3.SelectionBackColor = System.Drawing.Color.Brown;
			// 
			// dataGridTableStyle2
			// 
			this.dataGridTableStyle2.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridTableStyle2.DataGrid = this.gridTransactions;
			this.dataGridTableStyle2.HeaderBackColor = System.Drawing.Color.Black;
			this.dataGridTableStyle2.HeaderForeColor = System.Drawing.Color.White;
			this.dataGridTableStyle2.MappingName = "";
			this.dataGridTableStyle2.ReadOnly = true;
			this.dataGridTableStyle2.RowHeadersVisible = false;
			this.dataGridTableStyle2.SelectionBackColor = System.Drawing.Color.Brown;
			// 
			// dataGridTableStyle1
			// 
			this.dataGridTableStyle1.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridTableStyle1.DataGrid = this.gridTransactions;
			this.dataGridTableStyle1.HeaderBackColor = System.Drawing.Color.Black;
			this.dataGridTableStyle1.HeaderForeColor = System.Drawing.Color.White;
			this.dataGridTableStyle1.MappingName = "";
			this.dataGridTableStyle1.ReadOnly = true;
			this.dataGridTableStyle1.RowHeadersVisible = false;
			this.dataGridTableStyle1.SelectionBackColor = System.Drawing.Color.Brown;
			// 
			// chkPendingOnly
			// 
			this.chkPendingOnly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.chkPendingOnly.Location = new System.Drawing.Point(7, 159);
			this.chkPendingOnly.Name = "chkPendingOnly";
			this.chkPendingOnly.Size = new System.Drawing.Size(245, 20);
			this.chkPendingOnly.TabIndex = 10;
			this.chkPendingOnly.Text = "Show only pending transactions";
			this.chkPendingOnly.CheckedChanged += new System.EventHandler(this.chkPendingOnly_CheckedChanged);
			// 
			// opfDialog
			// 
			this.opfDialog.Title = "Node Document Locator";
			// 
			// grpDetail
			// 
			this.grpDetail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grpDetail.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.txtReturnURL,
																					this.cmdProcess,
																					this.groupBox1,
																					this.cmdDelete,
																					this.txtDataFlow,
																					this.txtAccountName,
																					this.txtProcessedOn,
																					this.txtParameters,
																					this.txtCreatedOn,
																					this.txtMethodName,
																					this.label9,
																					this.label8,
																					this.label5,
																					this.label4,
																					this.cboStatus,
																					this.label6,
																					this.lblParamas,
																					this.label3,
																					this.cmdSaveStatus,
																					this.txtMethod});
			this.grpDetail.Location = new System.Drawing.Point(4, 192);
			this.grpDetail.Name = "grpDetail";
			this.grpDetail.Size = new System.Drawing.Size(770, 240);
			this.grpDetail.TabIndex = 1;
			this.grpDetail.TabStop = false;
			this.grpDetail.Text = "Transaction Details";
			// 
			// txtReturnURL
			// 
			this.txtReturnURL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtReturnURL.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtReturnURL.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtReturnURL.Location = new System.Drawing.Point(107, 83);
			this.txtReturnURL.Name = "txtReturnURL";
			this.txtReturnURL.ReadOnly = true;
			this.txtReturnURL.Size = new System.Drawing.Size(652, 21);
			this.txtReturnURL.TabIndex = 35;
			this.txtReturnURL.Text = "";
			// 
			// cmdProcess
			// 
			this.cmdProcess.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.cmdProcess.Location = new System.Drawing.Point(544, 214);
			this.cmdProcess.Name = "cmdProcess";
			this.cmdProcess.Size = new System.Drawing.Size(104, 21);
			this.cmdProcess.TabIndex = 34;
			this.cmdProcess.Text = "Process";
			this.cmdProcess.Click += new System.EventHandler(this.cmdProcess_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.listDocs});
			this.groupBox1.Location = new System.Drawing.Point(320, 114);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(440, 94);
			this.groupBox1.TabIndex = 33;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Transaction Documents";
			// 
			// listDocs
			// 
			this.listDocs.AllowColumnReorder = true;
			this.listDocs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listDocs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.colDocName,
																					   this.colType});
			this.listDocs.FullRowSelect = true;
			this.listDocs.GridLines = true;
			this.listDocs.Location = new System.Drawing.Point(8, 18);
			this.listDocs.MultiSelect = false;
			this.listDocs.Name = "listDocs";
			this.listDocs.Size = new System.Drawing.Size(424, 68);
			this.listDocs.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listDocs.TabIndex = 31;
			this.listDocs.View = System.Windows.Forms.View.Details;
			this.listDocs.DoubleClick += new System.EventHandler(this.listDocs_DoubleClick);
			this.listDocs.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listDocs_MouseUp);
			// 
			// colDocName
			// 
			this.colDocName.Text = "Name";
			this.colDocName.Width = 302;
			// 
			// colType
			// 
			this.colType.Text = "Type";
			this.colType.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.colType.Width = 118;
			// 
			// cmdDelete
			// 
			this.cmdDelete.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.cmdDelete.Location = new System.Drawing.Point(320, 213);
			this.cmdDelete.Name = "cmdDelete";
			this.cmdDelete.Size = new System.Drawing.Size(104, 21);
			this.cmdDelete.TabIndex = 31;
			this.cmdDelete.Text = "Delete";
			this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
			// 
			// txtDataFlow
			// 
			this.txtDataFlow.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtDataFlow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtDataFlow.Location = new System.Drawing.Point(108, 178);
			this.txtDataFlow.Name = "txtDataFlow";
			this.txtDataFlow.Size = new System.Drawing.Size(204, 18);
			this.txtDataFlow.TabIndex = 29;
			this.txtDataFlow.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtAccountName
			// 
			this.txtAccountName.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtAccountName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtAccountName.Location = new System.Drawing.Point(107, 132);
			this.txtAccountName.Name = "txtAccountName";
			this.txtAccountName.Size = new System.Drawing.Size(205, 18);
			this.txtAccountName.TabIndex = 26;
			this.txtAccountName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtProcessedOn
			// 
			this.txtProcessedOn.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtProcessedOn.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtProcessedOn.Location = new System.Drawing.Point(107, 155);
			this.txtProcessedOn.Name = "txtProcessedOn";
			this.txtProcessedOn.Size = new System.Drawing.Size(205, 18);
			this.txtProcessedOn.TabIndex = 24;
			this.txtProcessedOn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtParameters
			// 
			this.txtParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtParameters.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtParameters.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtParameters.Location = new System.Drawing.Point(107, 42);
			this.txtParameters.Name = "txtParameters";
			this.txtParameters.Size = new System.Drawing.Size(653, 38);
			this.txtParameters.TabIndex = 23;
			// 
			// txtCreatedOn
			// 
			this.txtCreatedOn.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtCreatedOn.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtCreatedOn.Location = new System.Drawing.Point(107, 109);
			this.txtCreatedOn.Name = "txtCreatedOn";
			this.txtCreatedOn.Size = new System.Drawing.Size(205, 18);
			this.txtCreatedOn.TabIndex = 22;
			this.txtCreatedOn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtMethodName
			// 
			this.txtMethodName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtMethodName.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtMethodName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtMethodName.Location = new System.Drawing.Point(107, 19);
			this.txtMethodName.Name = "txtMethodName";
			this.txtMethodName.Size = new System.Drawing.Size(653, 18);
			this.txtMethodName.TabIndex = 21;
			this.txtMethodName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(8, 180);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(92, 16);
			this.label9.TabIndex = 20;
			this.label9.Text = "Data Flow:";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(8, 86);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(92, 16);
			this.label8.TabIndex = 19;
			this.label8.Text = "Return URL:";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 131);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(92, 16);
			this.label5.TabIndex = 17;
			this.label5.Text = "Account:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 206);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(92, 16);
			this.label4.TabIndex = 16;
			this.label4.Text = "Status:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cboStatus
			// 
			this.cboStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboStatus.Location = new System.Drawing.Point(107, 203);
			this.cboStatus.Name = "cboStatus";
			this.cboStatus.Size = new System.Drawing.Size(205, 21);
			this.cboStatus.TabIndex = 15;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 156);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(92, 16);
			this.label6.TabIndex = 14;
			this.label6.Text = "Processed On:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblParamas
			// 
			this.lblParamas.Location = new System.Drawing.Point(8, 37);
			this.lblParamas.Name = "lblParamas";
			this.lblParamas.Size = new System.Drawing.Size(92, 16);
			this.lblParamas.TabIndex = 12;
			this.lblParamas.Text = "Parameters:";
			this.lblParamas.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 109);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(92, 16);
			this.label3.TabIndex = 10;
			this.label3.Text = "Created On:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cmdSaveStatus
			// 
			this.cmdSaveStatus.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.cmdSaveStatus.Location = new System.Drawing.Point(656, 214);
			this.cmdSaveStatus.Name = "cmdSaveStatus";
			this.cmdSaveStatus.Size = new System.Drawing.Size(104, 21);
			this.cmdSaveStatus.TabIndex = 6;
			this.cmdSaveStatus.Text = "Save";
			this.cmdSaveStatus.Click += new System.EventHandler(this.cmdSaveStatus_Click);
			// 
			// txtMethod
			// 
			this.txtMethod.Location = new System.Drawing.Point(8, 17);
			this.txtMethod.Name = "txtMethod";
			this.txtMethod.Size = new System.Drawing.Size(92, 16);
			this.txtMethod.TabIndex = 3;
			this.txtMethod.Text = "Method Name:";
			this.txtMethod.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// imgList
			// 
			this.imgList.ImageSize = new System.Drawing.Size(16, 16);
			this.imgList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// cmDocs
			// 
			this.cmDocs.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				   this.cmSaveAs,
																				   this.cmDelete});
			// 
			// cmSaveAs
			// 
			this.cmSaveAs.DefaultItem = true;
			this.cmSaveAs.Index = 0;
			this.cmSaveAs.ShowShortcut = false;
			this.cmSaveAs.Text = "Save As...";
			this.cmSaveAs.Click += new System.EventHandler(this.cmSaveAs_Click);
			// 
			// cmDelete
			// 
			this.cmDelete.Index = 1;
			this.cmDelete.ShowShortcut = false;
			this.cmDelete.Text = "Delete...";
			this.cmDelete.Click += new System.EventHandler(this.cmDelete_Click);
			// 
			// Transaction
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(780, 437);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.grpDetail,
																		  this.grpNew});
			this.DockPadding.All = 5;
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Transaction";
			this.Text = "Node Transaction";
			this.Load += new System.EventHandler(this.Transaction_Load);
			this.grpNew.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridTransactions)).EndInit();
			this.grpDetail.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// m_tran is created here. Every handler goes through it, and LoadTransactions does nothing
		/// until it exists.
		/// </summary>
		private void Transaction_Load(object sender, System.EventArgs e)
		{
			m_tran = new Fenrofen.Web.NodeEngine.NodeTransaction();
			// The status list binds KeyField as the value and ValueField as the text.
			// cmdSaveStatus_Click and LoadTransactionDetail rely on this pairing.
			cboStatus.DataSource = m_tran.GetRequestStatuses();
			cboStatus.DisplayMember = "ValueField";
			cboStatus.ValueMember = "KeyField";
			
			LoadTransactions();
		}

		/// <summary>
		/// Builds six column styles and a DataTable with matching columns, copies each returned
		/// transaction into one row, and binds the table. Each call binds a new table, so the
		/// grid's current row is not kept across reloads.
		/// </summary>
		private void LoadTransactions()
		{
			// An empty status means no filter, so every transaction is listed. The pending filter
			// passes the enum member's name as the status text.
			string status = chkPendingOnly.Checked ? NodeTransaction.RequestStatus.Pending.ToString() : string.Empty; 


			// Before Transaction_Load has run, m_tran is null and the grid is left as it is.
			if(m_tran != null)
			{
				DataGridTextBoxColumn col_ID = new DataGridTextBoxColumn();
				col_ID.Format = "";
				col_ID.FormatInfo = null;
				col_ID.MappingName = "TransactionID";
				col_ID.NullText = "";
				col_ID.ReadOnly = true;
				// A width of 0 hides the ID, but it stays column 0. gridTransactions_MouseUp reads
				// the clicked row's transaction ID from that index, so this column must stay
				// first.
				col_ID.Width = 0;

				DataGridTextBoxColumn col_tname = new DataGridTextBoxColumn();
				col_tname.Format = "";
				col_tname.FormatInfo = null;
				col_tname.HeaderText = "Method";
				col_tname.MappingName = "MethodName";
				col_tname.NullText = "";
				col_tname.ReadOnly = true;
				col_tname.Width = 150;

				DataGridTextBoxColumn col_date = new DataGridTextBoxColumn();
				// "g" shows CreatedOn as a short date plus short time in the current culture,
				// which is why this column is typed DateTime below rather than String.
				col_date.Format = "g";
				col_date.FormatInfo = null;
				col_date.HeaderText = "Created On";
				col_date.MappingName = "CreatedOn";
				col_date.NullText = "";
				col_date.ReadOnly = true;
				col_date.Width = 150;

				DataGridTextBoxColumn col_user = new DataGridTextBoxColumn();
				col_user.Format = "";
				col_user.FormatInfo = null;
				col_user.HeaderText = "Account";
				col_user.MappingName = "UserID";
				col_user.NullText = "";
				col_user.ReadOnly = true;
				col_user.Width = 75;

				DataGridTextBoxColumn col_status = new DataGridTextBoxColumn();
				col_status.Format = "";
				col_status.FormatInfo = null;
				col_status.HeaderText = "Status";
				col_status.MappingName = "Status";
				col_status.NullText = "";
				col_status.ReadOnly = true;
				col_status.Width = 75;

				DataGridTextBoxColumn col_flow = new DataGridTextBoxColumn();
				col_flow.Format = "";
				col_flow.FormatInfo = null;
				col_flow.HeaderText = "Data Flow";
				col_flow.MappingName = "DataFlow";
				col_flow.NullText = "";
				col_flow.ReadOnly = true;
				col_flow.Width = 150;

				// The table name must equal the name passed to ReformatGrid, and each column name
				// must equal the MappingName of its style, or the styles do not bind.
				DataTable tranTable = new DataTable("Transactions");
				DataColumn col;
				col = new DataColumn("TransactionID", Type.GetType("System.String"));
				tranTable.Columns.Add(col);		
				col = new DataColumn("MethodName", Type.GetType("System.String"));
				tranTable.Columns.Add(col);
				col = new DataColumn("CreatedOn", Type.GetType("System.DateTime"));
				tranTable.Columns.Add(col);
				col = new DataColumn("UserID", Type.GetType("System.String"));
				tranTable.Columns.Add(col);
				col = new DataColumn("Status", Type.GetType("System.String"));
				tranTable.Columns.Add(col);
				col = new DataColumn("DataFlow", Type.GetType("System.String"));
				tranTable.Columns.Add(col);

				DataRow tRow;
				// The second argument is a transaction ID. Empty here returns the whole list,
				// while LoadTransactionDetail passes one ID to fetch a single record.
				foreach(NodeTransaction nt in m_tran.GetNodeTransactions(status, string.Empty))
				{
					tRow = tranTable.NewRow();
					tRow["TransactionID"] = nt.TransactionID;
					tRow["MethodName"] = nt.MethodName;
					tRow["CreatedOn"] = nt.CreatedOn;
					tRow["UserID"] = nt.UserID;
					tRow["Status"] = nt.Status;
					tRow["DataFlow"] = nt.DataFlow;
					tranTable.Rows.Add(tRow);
				}

				gridTransactions.DataSource = tranTable;
				// Applies the six column styles in this order to the "Transactions" table. The
				// order must match the hidden ID being at column 0.
				gridTransactions.ReformatGrid(tranTable.TableName, new DataGridColumnStyle[] {col_ID, col_tname, col_date, col_user, col_status, col_flow}, 1);
				// Replaces the designer caption "Log Query Results" once data is loaded.
				gridTransactions.CaptionText = "Node Transactions";
			}
		}

		/// <summary>
		/// Writes the chosen status back for the shown transaction, with DateTime.Now as the
		/// processed time. If no transaction is selected, only the cursor changes.
		/// </summary>
		private void cmdSaveStatus_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			string tranID = string.Empty;
			if(m_tran != null && m_tranDetails != null)
			{
				// The ID is kept first so the same transaction can be shown again after the list
				// is rebuilt.
				tranID = m_tranDetails.TransactionID;
				// SelectedValue is the KeyField bound in Transaction_Load and is cast to int. This
				// requires a status to be selected in the combo box.
				m_tran.UpdateTransaction(m_tranDetails.TransactionID, m_tranDetails.Parameters, DateTime.Now, m_tran.GetRequestStatus((int)cboStatus.SelectedValue), false, DateTime.MinValue);
				// The grid is rebuilt before the detail reload so the list shows the new status.
				LoadTransactions();
				// Fetching again by the saved ID refreshes m_tranDetails, the labels and the
				// document list from the stored record.
				LoadTransactionDetail(tranID);
			}											  
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Public, and called from the grid click, the Save button and document delete. It replaces
		/// m_tranDetails with the record for tranID before filling the panel.
		/// </summary>
		public void LoadTransactionDetail(string tranID)
		{
			// Cleared first, so a transaction with no documents never shows the previous
			// transaction's list.
			listDocs.Items.Clear();
			// Fetches only the transaction with this ID, and takes the first entry of the result
			// as the detail record.
			m_tranDetails = m_tran.GetNodeTransactions(string.Empty, tranID)[0];
			if(m_tranDetails != null)
			{
				txtAccountName.Text = m_tranDetails.UserID;
				// Uses the culture's default DateTime text, unlike the grid's "g" format.
				txtCreatedOn.Text = m_tranDetails.CreatedOn.ToString();
				txtDataFlow.Text = m_tranDetails.DataFlow;
				txtMethodName.Text = m_tranDetails.MethodName;
				txtParameters.Text = m_tranDetails.Parameters;
				txtReturnURL.Text = m_tranDetails.ReturnUrl;
				// FindString matches the start of the display text (ValueField), so Status must
				// read like a status name. With no match it returns -1, which leaves no status
				// selected.
				cboStatus.SelectedIndex = cboStatus.FindString(m_tranDetails.Status);

				//disable processing of transactions that have already been processed
				if(m_tranDetails.Status == NodeTransaction.RequestStatus.Completed.ToString() ||
					m_tranDetails.Status == NodeTransaction.RequestStatus.Processed.ToString())
					cmdProcess.Enabled = false;
				else
					cmdProcess.Enabled = true;

				// ProcessedOn is written only when its year is after 2000. Earlier values are
				// taken as "not yet processed" and empty the label.
				if(m_tranDetails.ProcessedOn.Year > 2000)
					txtProcessedOn.Text = m_tranDetails.ProcessedOn.ToString();
				else
					txtProcessedOn.Text = "";

				// A DocCount of zero skips the document query, and the list stays empty.
				if(m_tranDetails.DocCount > 0)
				{
					// Each returned document becomes one row: its name as text, its type in the
					// second column.
					foreach(NodeBase.NodeDocumentBinary doc in m_tran.GetDocuments(tranID,false))
					{
						ListViewItem item = new ListViewItem(doc.NodeDocument.name);
						// Tag keeps the documentID. Save As and double-click use it to fetch or
						// open the document, while Text is only used as the file name.
						item.Tag = doc.documentID;
						item.SubItems.Add(doc.NodeDocument.type);
						listDocs.Items.Add(item);
					}
				}
			}
		}

		/// <summary>
		/// Acts only on a hit of type Cell. Clicks on the caption, headers or empty space load
		/// nothing.
		/// </summary>
		private void gridTransactions_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Point MousePT = new Point(e.X, e.Y);
			DataGrid.HitTestInfo HTI = this.gridTransactions.HitTest( MousePT );
			if(HTI.Type == DataGrid.HitTestType.Cell)
			{
				// Moves the current cell and the row selection to the clicked cell before the
				// detail is loaded, so the highlighted row matches the panel.
				gridTransactions.CurrentCell = new DataGridCell(HTI.Row, HTI.Column);
				gridTransactions.Select(HTI.Row);
				gridTransactions.DefaultMouseUp(sender, e);
				// Column 0 is the hidden TransactionID column set up in LoadTransactions.
				object o = gridTransactions[HTI.Row, 0];
				// The DataTable types TransactionID as String, so the cast holds for any non-null
				// value read from column 0.
				if(o != null)
					LoadTransactionDetail((string)o);
			}
		}

		private void listDocs_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The document menu opens only on a right click with exactly one item selected.
			if(e.Button == System.Windows.Forms.MouseButtons.Right && listDocs.SelectedItems.Count == 1)
			{
				// MousePosition is in screen coordinates, and Show places the menu relative to the
				// form it is given, so it is converted to this form's client coordinates.
				cmDocs.Show(this, PointToClient(System.Windows.Forms.Control.MousePosition));
			}
		}

		private void txtReturnURL_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
		}

		/// <summary>
		/// Saves the selected document's bytes into a folder the user picks, using the list item's
		/// text as the file name.
		/// </summary>
		private void cmSaveAs_Click(object sender, System.EventArgs e)
		{
			if(listDocs.SelectedItems.Count == 1)
			{
				ListViewItem item = listDocs.SelectedItems[0];
				if(item != null)
				{
					// A folder picker is used instead of a save-file dialog because the file name
					// comes from the list item.
					FolderBrowserDialog dlg = new FolderBrowserDialog();
					dlg.ShowNewFolderButton = true;
					dlg.Description="Select the directory to which you want to save the Node Document.";

					// Any result other than OK ends the handler without writing anything.
					DialogResult doIt=dlg.ShowDialog();
					if(doIt==DialogResult.OK)
					{
						// Fetches the full document by the documentID kept in the item's Tag.
						NodeBase.NodeDocumentBinary doc = m_tran.GetDocuments((string)item.Tag);
						// For example, item text "docs\a.xml" with folder C:\out gives
						// C:\out\a.xml. A missing document or an empty stream writes nothing and
						// shows no message.
						if(doc != null && doc.dataStream.Length > 0)
						{
							// Only the file-name part of the item text is kept, so the file lands
							// inside the chosen folder. FileMode.Create overwrites an existing
							// file of that name.
							System.IO.FileStream fs = new System.IO.FileStream(System.IO.Path.Combine(dlg.SelectedPath, System.IO.Path.GetFileName(item.Text)), System.IO.FileMode.Create);
							fs.Write(doc.dataStream, 0, doc.dataStream.Length);
							fs.Close();
						}
					}
				}
			}
			else
				System.Windows.Forms.MessageBox.Show("Please select a file.");
		}

		/// <summary>
		/// Deletes the selected document after the user confirms with OK.
		/// </summary>
		private void cmDelete_Click(object sender, System.EventArgs e)
		{
			if(listDocs.SelectedItems.Count == 1)
			{
				System.Windows.Forms.DialogResult result;
				result=MessageBox.Show("Are you sure you want to delete this document?",DEFAULT_MESSAGE_CAPTION,
					System.Windows.Forms.MessageBoxButtons.OKCancel);

				if(result ==System.Windows.Forms.DialogResult.OK)
				{
					Cursor.Current = Cursors.WaitCursor;
					if(!m_tran.DeleteDocument((string)listDocs.SelectedItems[0].Tag))
						MessageBox.Show("The document could not be deleted.", DEFAULT_MESSAGE_CAPTION);
					// Reloads even when the delete failed, so the list shows what is stored.
					// m_tranDetails is non-null here because documents are listed only by
					// LoadTransactionDetail, and Cleanup empties the list when it is set to null.
					LoadTransactionDetail(m_tranDetails.TransactionID);
					Cursor.Current = Cursors.Default;
				}
			}
		}

		private void listDocs_DoubleClick(object sender, System.EventArgs e)
		{
			if(listDocs.SelectedItems.Count == 1)
			{
				// Reuses the open Document form if one exists, and makes a new MDI child only when
				// there is none or it was closed.
				Document frmDoc = Document.GetInstance();
				if(frmDoc == null || frmDoc.IsDisposed)
				{
					frmDoc = new Document();
					// A new Document form joins the same MDI parent as this form.
					frmDoc.MdiParent = this.MdiParent;
				}

				// This form must be an MDI child of MDI, or the cast fails.
				MDI mainForm = (MDI)MdiParent; 
				// Switches the main form's tab to index 1 before showing the document.
				mainForm.SetSeledtedTab(1);
				frmDoc.Show();
				// The form is shown before it is loaded. Tag.ToString() passes the documentID
				// stored in LoadTransactionDetail.
				frmDoc.LoadDocumentDetail(this.listDocs.SelectedItems[0].Tag.ToString());
				// Needed when an existing Document form is reused and might sit behind other child
				// windows.
				frmDoc.BringToFront();
			}
		}

		/// <summary>
		/// The confirmation appears even when no transaction is selected; in that case OK does
		/// nothing but change the cursor.
		/// </summary>
		private void cmdDelete_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.DialogResult result;
			result=MessageBox.Show("Are you sure you want to delete this transaction?",DEFAULT_MESSAGE_CAPTION,
				System.Windows.Forms.MessageBoxButtons.OKCancel);
			
			if(result ==System.Windows.Forms.DialogResult.OK)
			{
				Cursor.Current = Cursors.WaitCursor;
				if(m_tranDetails != null)
				{
					// If DeleteTransaction returns false, the panel and the grid stay as they were
					// and no message is shown.
					if(m_tran.DeleteTransaction(m_tranDetails.TransactionID))
					{
						// The details and the transaction they showed are cleared before the reload
						// because LoadTransactions rebuilds only the grid and leaves them untouched.
						Cleanup();
						m_tranDetails = null;
						LoadTransactions();
					}
				}
				Cursor.Current = Cursors.Default;
			}
		}

		private void cmdProcess_Click(object sender, System.EventArgs e)
		{
			if(m_tranDetails != null)
			{
				Cursor.Current = Cursors.WaitCursor;
				// The call below goes through the detail object itself, not m_tran, and is given
				// that object's own ID.
				string id = m_tranDetails.TransactionID;
				// This only starts the work. The grid and status are not reloaded here, so the
				// shown status stays as it was until the next load.
				m_tranDetails.ProcessTransaction(id, true);
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Transaction has been initialized and will be processed in background.", DEFAULT_MESSAGE_CAPTION);
				Cursor.Current = Cursors.Default;
			}
			else
				MessageBox.Show("Please select a transaction.", DEFAULT_MESSAGE_CAPTION);
		}

		/// <summary>
		/// Every toggle rebuilds the whole grid with or without the pending filter.
		/// </summary>
		private void chkPendingOnly_CheckedChanged(object sender, System.EventArgs e)
		{
			// m_tranDetails and the detail panel are not touched, so a transaction the filter
			// hides from the grid can still be shown below.
			LoadTransactions();
		}

		/// <summary>
		/// Blanks every detail field and the document list. SelectedIndex -1 leaves no status
		/// selected.
		/// </summary>
		private void Cleanup()
		{
			// Neither m_tranDetails nor cmdProcess.Enabled is reset here; callers clear
			// m_tranDetails themselves, as cmdDelete_Click does.
			txtAccountName.Text = "";
			txtCreatedOn.Text = "";
			txtDataFlow.Text = "";
			txtMethodName.Text = "";
			txtParameters.Text = "";
			txtProcessedOn.Text = "";
			txtReturnURL.Text = "";
			listDocs.Items.Clear();
			cboStatus.SelectedIndex = -1;
		}
	}
}
