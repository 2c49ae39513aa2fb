/*
 * Provides a Windows Forms screen that lists node documents in a grid, shows one document's
 * details and its linked transactions, uploads a local file, writes the selected document's bytes
 * to disk, deletes it, and opens or adds transactions. A NodeTransaction created when the form
 * loads, held in m_tran, carries every document and transaction lookup, save and delete. A click
 * on a grid cell reads the hidden id and calls LoadDocumentDetail, which fills the labels, keeps
 * the fetched document in m_doc and lists its transactions. Download, delete and add-transaction
 * then work from m_doc and m_documentID. A successful upload or delete rebuilds the grid through
 * LoadDocuments.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using System.Data;
using System.Data.OleDb;
using Fenrofen;
using Fenrofen.Windows.NodeAdmin;

using Fenrofen.Web.NodeEngine;
using System.Web;

namespace Fenrofen.Windows.NodeAdmin
{
	/// <summary>
	/// Summary description for Document.
	/// </summary>
	public class Document : Fenrofen.Windows.NodeAdmin.BaseForm
	{
		private System.Windows.Forms.OpenFileDialog opfDialog;
	
		private System.Windows.Forms.GroupBox grpDetail;
		private System.Windows.Forms.Button cmdDelete;
		private System.Windows.Forms.Label txtDataFlow;
		private System.Windows.Forms.Label txtCreatedOn;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label txtMethod;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button btnGetDoc;
		private System.Windows.Forms.Button cmdUpload;
		private System.Windows.Forms.TextBox txtDocName;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.GroupBox grpNew;
		private NodeGrid gridDocuments;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label txtDataType;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button cmdAddTrans;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtDataFlowUpload;
		private Fenrofen.Windows.NodeAdmin.NodeListView listTrans;
		private System.Windows.Forms.ColumnHeader colTranStatus;
		private System.Windows.Forms.ColumnHeader colTranDataFlow;
		private System.Windows.Forms.ColumnHeader colTranCreatedOn;
		private System.Windows.Forms.Label txtSize;
		private System.Windows.Forms.ColumnHeader colTranUser;
		private System.Windows.Forms.Button cmdDownload;
		private System.Windows.Forms.Label txtDocDetialName;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle2;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle3;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle4;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle5;
		/// <summary>
		/// Holds the most recently constructed Document, the value GetInstance returns.
		/// </summary>
		private static Document frmInstance;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Null until Document_Load runs. It is then shared by every handler that reads, saves or
		/// deletes documents and transactions.
		/// </summary>
		private Fenrofen.Web.NodeEngine.NodeTransaction m_tran;
		/// <summary>
		/// Id of the last document whose detail was requested. It is null until LoadDocumentDetail
		/// first runs.
		/// </summary>
		private string m_documentID;
		/// <summary>
		/// The fetched document, with its bytes in dataStream, shown in the detail panel. Every
		/// grid mouse-up resets it to null, and only a successful lookup in LoadDocumentDetail sets
		/// it again. Download does nothing but show a prompt while it is null.
		/// </summary>
		private NodeBase.NodeDocumentBinary m_doc;

		/// <summary>
		/// Gets the current document form instance.
		/// </summary>
		/// <returns>The last created document form.</returns>
		public static Document GetInstance()
		{
			return frmInstance;
		}

		public Document()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Each new form replaces the shared instance, so GetInstance returns the most recently
			// constructed Document, even after it is closed.
			frmInstance = this;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Document));
			this.opfDialog = new System.Windows.Forms.OpenFileDialog();
			this.grpDetail = new System.Windows.Forms.GroupBox();
			this.cmdDownload = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.cmdAddTrans = new System.Windows.Forms.Button();
			this.listTrans = new Fenrofen.Windows.NodeAdmin.NodeListView(this.components);
			this.colTranUser = new System.Windows.Forms.ColumnHeader();
			this.colTranDataFlow = new System.Windows.Forms.ColumnHeader();
			this.colTranCreatedOn = new System.Windows.Forms.ColumnHeader();
			this.colTranStatus = new System.Windows.Forms.ColumnHeader();
			this.txtDataType = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.cmdDelete = new System.Windows.Forms.Button();
			this.txtDataFlow = new System.Windows.Forms.Label();
			this.txtSize = new System.Windows.Forms.Label();
			this.txtCreatedOn = new System.Windows.Forms.Label();
			this.txtDocDetialName = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.txtMethod = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.txtDataFlowUpload = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.btnGetDoc = new System.Windows.Forms.Button();
			this.cmdUpload = new System.Windows.Forms.Button();
			this.txtDocName = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.grpNew = new System.Windows.Forms.GroupBox();
			this.dataGridTableStyle5 = new System.Windows.Forms.DataGridTableStyle();
			this.gridDocuments = new Fenrofen.Windows.NodeAdmin.NodeGrid();
			this.dataGridTableStyle4 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle3 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle2 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
			this.grpDetail.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.grpNew.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridDocuments)).BeginInit();
			this.SuspendLayout();
			// 
			// opfDialog
			// 
			this.opfDialog.Title = "Node Document Locator";
			// 
			// grpDetail
			// 
			this.grpDetail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grpDetail.Controls.Add(this.cmdDownload);
			this.grpDetail.Controls.Add(this.groupBox2);
			this.grpDetail.Controls.Add(this.txtDataType);
			this.grpDetail.Controls.Add(this.label2);
			this.grpDetail.Controls.Add(this.cmdDelete);
			this.grpDetail.Controls.Add(this.txtDataFlow);
			this.grpDetail.Controls.Add(this.txtSize);
			this.grpDetail.Controls.Add(this.txtCreatedOn);
			this.grpDetail.Controls.Add(this.txtDocDetialName);
			this.grpDetail.Controls.Add(this.label9);
			this.grpDetail.Controls.Add(this.label6);
			this.grpDetail.Controls.Add(this.label3);
			this.grpDetail.Controls.Add(this.txtMethod);
			this.grpDetail.Location = new System.Drawing.Point(5, 253);
			this.grpDetail.Name = "grpDetail";
			this.grpDetail.Size = new System.Drawing.Size(706, 171);
			this.grpDetail.TabIndex = 4;
			this.grpDetail.TabStop = false;
			this.grpDetail.Text = "Document Details";
			// 
			// cmdDownload
			// 
			this.cmdDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cmdDownload.Location = new System.Drawing.Point(244, 144);
			this.cmdDownload.Name = "cmdDownload";
			this.cmdDownload.Size = new System.Drawing.Size(104, 21);
			this.cmdDownload.TabIndex = 35;
			this.cmdDownload.Text = "Download";
			this.cmdDownload.Click += new System.EventHandler(this.cmdDownload_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.cmdAddTrans);
			this.groupBox2.Controls.Add(this.listTrans);
			this.groupBox2.Location = new System.Drawing.Point(356, 13);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(342, 151);
			this.groupBox2.TabIndex = 34;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Transactions";
			// 
			// cmdAddTrans
			// 
			this.cmdAddTrans.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.cmdAddTrans.Location = new System.Drawing.Point(8, 126);
			this.cmdAddTrans.Name = "cmdAddTrans";
			this.cmdAddTrans.Size = new System.Drawing.Size(324, 21);
			this.cmdAddTrans.TabIndex = 32;
			this.cmdAddTrans.Text = "Add Transaction(s) to this document...";
			this.cmdAddTrans.Click += new System.EventHandler(this.cmdAddTrans_Click);
			// 
			// listTrans
			// 
			this.listTrans.AllowColumnReorder = true;
			this.listTrans.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listTrans.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.colTranUser,
																						this.colTranDataFlow,
																						this.colTranCreatedOn,
																						this.colTranStatus});
			this.listTrans.FullRowSelect = true;
			this.listTrans.GridLines = true;
			this.listTrans.Location = new System.Drawing.Point(8, 18);
			this.listTrans.MultiSelect = false;
			this.listTrans.Name = "listTrans";
			this.listTrans.Size = new System.Drawing.Size(326, 102);
			this.listTrans.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listTrans.TabIndex = 31;
			this.listTrans.View = System.Windows.Forms.View.Details;
			this.listTrans.DoubleClick += new System.EventHandler(this.listTrans_DoubleClick);
			// 
			// colTranUser
			// 
			this.colTranUser.Text = "User";
			this.colTranUser.Width = 100;
			// 
			// colTranDataFlow
			// 
			this.colTranDataFlow.Text = "Dataflow";
			this.colTranDataFlow.Width = 100;
			// 
			// colTranCreatedOn
			// 
			this.colTranCreatedOn.Text = "Created On";
			this.colTranCreatedOn.Width = 100;
			// 
			// colTranStatus
			// 
			this.colTranStatus.Text = "Status";
			this.colTranStatus.Width = 48;
			// 
			// txtDataType
			// 
			this.txtDataType.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtDataType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtDataType.Location = new System.Drawing.Point(107, 89);
			this.txtDataType.Name = "txtDataType";
			this.txtDataType.Size = new System.Drawing.Size(241, 18);
			this.txtDataType.TabIndex = 33;
			this.txtDataType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 89);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(92, 16);
			this.label2.TabIndex = 32;
			this.label2.Text = "Data Type:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cmdDelete
			// 
			this.cmdDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cmdDelete.Location = new System.Drawing.Point(8, 144);
			this.cmdDelete.Name = "cmdDelete";
			this.cmdDelete.Size = new System.Drawing.Size(64, 21);
			this.cmdDelete.TabIndex = 31;
			this.cmdDelete.Text = "Delete";
			this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
			// 
			// txtDataFlow
			// 
			this.txtDataFlow.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtDataFlow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtDataFlow.Location = new System.Drawing.Point(107, 66);
			this.txtDataFlow.Name = "txtDataFlow";
			this.txtDataFlow.Size = new System.Drawing.Size(241, 18);
			this.txtDataFlow.TabIndex = 29;
			this.txtDataFlow.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtSize
			// 
			this.txtSize.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtSize.Location = new System.Drawing.Point(107, 43);
			this.txtSize.Name = "txtSize";
			this.txtSize.Size = new System.Drawing.Size(241, 18);
			this.txtSize.TabIndex = 24;
			this.txtSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtCreatedOn
			// 
			this.txtCreatedOn.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtCreatedOn.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtCreatedOn.Location = new System.Drawing.Point(107, 112);
			this.txtCreatedOn.Name = "txtCreatedOn";
			this.txtCreatedOn.Size = new System.Drawing.Size(241, 18);
			this.txtCreatedOn.TabIndex = 22;
			this.txtCreatedOn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtDocDetialName
			// 
			this.txtDocDetialName.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtDocDetialName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtDocDetialName.Location = new System.Drawing.Point(107, 20);
			this.txtDocDetialName.Name = "txtDocDetialName";
			this.txtDocDetialName.Size = new System.Drawing.Size(241, 18);
			this.txtDocDetialName.TabIndex = 21;
			this.txtDocDetialName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(8, 66);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(92, 16);
			this.label9.TabIndex = 20;
			this.label9.Text = "Data Flow:";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 43);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(92, 16);
			this.label6.TabIndex = 14;
			this.label6.Text = "Size:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 112);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(92, 16);
			this.label3.TabIndex = 10;
			this.label3.Text = "Created On:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtMethod
			// 
			this.txtMethod.Location = new System.Drawing.Point(8, 20);
			this.txtMethod.Name = "txtMethod";
			this.txtMethod.Size = new System.Drawing.Size(92, 16);
			this.txtMethod.TabIndex = 3;
			this.txtMethod.Text = "Name:";
			this.txtMethod.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.txtDataFlowUpload);
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Controls.Add(this.btnGetDoc);
			this.groupBox1.Controls.Add(this.cmdUpload);
			this.groupBox1.Controls.Add(this.txtDocName);
			this.groupBox1.Controls.Add(this.label11);
			this.groupBox1.Location = new System.Drawing.Point(5, 173);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(706, 75);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Upload New Document";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(7, 45);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(73, 16);
			this.label1.TabIndex = 11;
			this.label1.Text = "Dataflow";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtDataFlowUpload
			// 
			this.txtDataFlowUpload.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtDataFlowUpload.Location = new System.Drawing.Point(84, 44);
			this.txtDataFlowUpload.Name = "txtDataFlowUpload";
			this.txtDataFlowUpload.Size = new System.Drawing.Size(392, 21);
			this.txtDataFlowUpload.TabIndex = 10;
			this.txtDataFlowUpload.Text = "";
			// 
			// button1
			// 
			this.button1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Location = new System.Drawing.Point(484, 44);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(104, 23);
			this.button1.TabIndex = 9;
			this.button1.Text = "Cancel";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// btnGetDoc
			// 
			this.btnGetDoc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.btnGetDoc.Location = new System.Drawing.Point(661, 17);
			this.btnGetDoc.Name = "btnGetDoc";
			this.btnGetDoc.Size = new System.Drawing.Size(36, 23);
			this.btnGetDoc.TabIndex = 7;
			this.btnGetDoc.Text = "...";
			this.btnGetDoc.Click += new System.EventHandler(this.btnGetDoc_Click);
			// 
			// cmdUpload
			// 
			this.cmdUpload.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.cmdUpload.Location = new System.Drawing.Point(594, 44);
			this.cmdUpload.Name = "cmdUpload";
			this.cmdUpload.Size = new System.Drawing.Size(104, 23);
			this.cmdUpload.TabIndex = 6;
			this.cmdUpload.Text = "Upload";
			this.cmdUpload.Click += new System.EventHandler(this.cmdUpload_Click);
			// 
			// txtDocName
			// 
			this.txtDocName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtDocName.Location = new System.Drawing.Point(84, 18);
			this.txtDocName.Name = "txtDocName";
			this.txtDocName.Size = new System.Drawing.Size(568, 21);
			this.txtDocName.TabIndex = 4;
			this.txtDocName.Text = "";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(7, 20);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(73, 16);
			this.label11.TabIndex = 3;
			this.label11.Text = "Document";
			this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// grpNew
			// 
			this.grpNew.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grpNew.Controls.Add(this.gridDocuments);
			this.grpNew.Location = new System.Drawing.Point(6, 3);
			this.grpNew.Name = "grpNew";
			this.grpNew.Size = new System.Drawing.Size(706, 165);
			this.grpNew.TabIndex = 3;
			this.grpNew.TabStop = false;
			this.grpNew.Text = "Node Documents";
			// 
			// dataGridTableStyle5
			// 
			this.dataGridTableStyle5.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridTableStyle5.DataGrid = this.gridDocuments;
			this.dataGridTableStyle5.HeaderBackColor = System.Drawing.Color.Black;
			this.dataGridTableStyle5.HeaderForeColor = System.Drawing.Color.White;
			this.dataGridTableStyle5.MappingName = "";
			this.dataGridTableStyle5.ReadOnly = true;
			this.dataGridTableStyle5.RowHeadersVisible = false;
			this.dataGridTableStyle5.SelectionBackColor = System.Drawing.Color.Brown;
			// 
			// gridDocuments
			// 
			this.gridDocuments.AllowNavigation = false;
			this.gridDocuments.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.gridDocuments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gridDocuments.BackColor = System.Drawing.Color.Gainsboro;
			this.gridDocuments.BackgroundColor = System.Drawing.Color.DarkGray;
			this.gridDocuments.CaptionBackColor = System.Drawing.Color.Olive;
			this.gridDocuments.CaptionFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.gridDocuments.CaptionForeColor = System.Drawing.Color.Black;
			this.gridDocuments.CaptionText = "Documents";
			this.gridDocuments.CausesValidation = false;
			this.gridDocuments.DataMember = "";
			this.gridDocuments.FlatMode = true;
			this.gridDocuments.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.gridDocuments.ForeColor = System.Drawing.Color.Black;
			this.gridDocuments.GridLineColor = System.Drawing.Color.Silver;
			this.gridDocuments.HeaderBackColor = System.Drawing.Color.Black;
			this.gridDocuments.HeaderFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.gridDocuments.HeaderForeColor = System.Drawing.Color.White;
			this.gridDocuments.LinkColor = System.Drawing.Color.DarkSlateBlue;
			this.gridDocuments.Location = new System.Drawing.Point(10, 21);
			this.gridDocuments.Name = "gridDocuments";
			this.gridDocuments.ParentRowsBackColor = System.Drawing.Color.LightGray;
			this.gridDocuments.ParentRowsForeColor = System.Drawing.Color.Black;
			this.gridDocuments.ParentRowsVisible = false;
			this.gridDocuments.PreferredColumnWidth = 100;
			this.gridDocuments.ReadOnly = true;
			this.gridDocuments.RowHeadersVisible = false;
			this.gridDocuments.SelectionBackColor = System.Drawing.Color.Brown;
			this.gridDocuments.SelectionForeColor = System.Drawing.Color.White;
			this.gridDocuments.Size = new System.Drawing.Size(684, 135);
			this.gridDocuments.TabIndex = 1;
			this.gridDocuments.Navigate += new System.Windows.Forms.NavigateEventHandler(this.gridDocuments_Navigate);
			this.gridDocuments.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridDocuments_MouseUp);
			// 
			// dataGridTableStyle4
			// 
			this.dataGridTableStyle4.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridTableStyle4.DataGrid = this.gridDocuments;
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
			this.dataGridTableStyle3.DataGrid = this.gridDocuments;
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
			this.dataGridTableStyle2.DataGrid = this.gridDocuments;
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
			this.dataGridTableStyle1.DataGrid = this.gridDocuments;
			this.dataGridTableStyle1.HeaderBackColor = System.Drawing.Color.Black;
			this.dataGridTableStyle1.HeaderForeColor = System.Drawing.Color.White;
			this.dataGridTableStyle1.MappingName = "";
			this.dataGridTableStyle1.ReadOnly = true;
			this.dataGridTableStyle1.RowHeadersVisible = false;
			this.dataGridTableStyle1.SelectionBackColor = System.Drawing.Color.Brown;
			// 
			// Document
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(716, 429);
			this.Controls.Add(this.grpDetail);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.grpNew);
			this.DockPadding.All = 5;
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Document";
			this.Text = "Document";
			this.Load += new System.EventHandler(this.Document_Load);
			this.grpDetail.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.grpNew.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridDocuments)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void Document_Load(object sender, System.EventArgs e)
		{
			// Created on load. The upload and list handlers test it for null, so they do nothing
			// before this runs.
			m_tran = new NodeTransaction();
			LoadDocuments();
		}

		/// <summary>
		/// Reads the whole file at path into one array, sized from the stream length and filled by
		/// a single Read call.
		/// </summary>
		private byte[] GetFileBytes(string path)
		{
			// Stays null only when an exception is thrown, and that exception is rethrown, so a
			// normal return always carries a buffer.
			byte[] Buffer		= null;
			try
			{
				FileStream fs		= new FileStream(path, FileMode.Open, FileAccess.Read);
				Buffer	= new byte[(int)fs.Length];	
				fs.Read(Buffer,0,(int)fs.Length);
				
			}
			catch(System.Exception exe)
			{
				// ToString puts the exception type, message and stack trace into the message box,
				// not just the message.
				System.Windows.Forms.MessageBox.Show("File exception: "+ exe.ToString());
				// The error is shown to the user and then rethrown, so callers still see the
				// failure.
				throw exe;
			}

			return Buffer;
		}

		/// <summary>
		/// Checks the inputs, streams the chosen file to SaveDocument with metadata derived from
		/// its extension, and rebuilds the grid when the reply looks like an id.
		/// </summary>
		private void cmdUpload_Click(object sender, System.EventArgs e)
		{
			if(m_tran != null)
			{
				Cursor.Current	= Cursors.WaitCursor;

				// A dataflow shorter than two characters, or a path that is not an existing file,
				// stops the upload before the file is opened.
				if(txtDataFlowUpload.Text.Length < 2 || !File.Exists(txtDocName.Text))
				{
					MessageBox.Show(this, "File or dataflow does not exist");
					return;
				}

				// The open stream is handed to SaveDocument itself, and the using block closes it
				// only after SaveDocument returns.
				using (FileStream fs	= new FileStream(txtDocName.Text, FileMode.Open, FileAccess.Read))
				{
	  				// An empty file is skipped without any message.
	  				if (fs.Length > 0)
					{
						// Both lookups take the extension with its leading dot, for example ".xml"
						// for "C:\data\report.xml".
						string fileType		= m_tran.GetFileType(Path.GetExtension(txtDocName.Text));
						string fileContent	= m_tran.GetFileContent(Path.GetExtension(txtDocName.Text));
	                    bool isZip = false;
	                    string extname = Path.GetExtension(txtDocName.Text);
	                    // Only a ".zip" extension, in any case and with surrounding spaces trimmed,
	                    // marks the upload as zipped. The type and content values come from the same
	                    // extension.
	                    if (extname.ToLower().Trim() == ".zip")
	                    {
	                        isZip = true;
	                    }


	                    // Only the file name, not the full local path, is stored as the document name.
	                    string returnMessage = m_tran.SaveDocument(fs, Path.GetFileName(txtDocName.Text), txtDataFlowUpload.Text, fileContent, fileType, string.Empty, isZip);

						// SaveDocument's reply counts as success only when it is exactly 36
						// characters, the length of a hyphenated GUID string. Any other reply leaves
						// the grid as it was, and the user is told.
						if(returnMessage.Length == 36)
						{
							// File save sucessfully
							LoadDocuments();
						}
						else
							MessageBox.Show(this, "The document could not be saved.", DEFAULT_MESSAGE_CAPTION);
					}
				}
				
				Cursor.Current	= Cursors.Default;
			}
		}

		/// <summary>
		/// Only copies the chosen path into the text box. Nothing is opened or checked until Upload
		/// runs File.Exists on it.
		/// </summary>
		private void btnGetDoc_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();

			if(openFileDialog.ShowDialog() == DialogResult.OK)
			{
				txtDocName.Text	= openFileDialog.FileName;
			}		
		}

		private void gridDocuments_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The selected document is cleared on every mouse-up, even outside a cell. After a
			// click on a header or empty area, Download asks for a selection again.
			m_doc				= null;

			System.Drawing.Point mousePos	= new System.Drawing.Point(e.X, e.Y);
			// HitTest turns the client coordinates of the mouse-up into a hit type plus the row
			// and column under the pointer.
			DataGrid.HitTestInfo myHitTest	= gridDocuments.HitTest(mousePos);
	
			if (myHitTest.Type == DataGrid.HitTestType.Cell) 
			{
				// Moving the current cell and selecting the row highlights the clicked row before
				// its details load.
				gridDocuments.CurrentCell	= new DataGridCell(myHitTest.Row, myHitTest.Column);
				gridDocuments.Select(myHitTest.Row);
		
				gridDocuments.DefaultMouseUp(sender, e);
				// Column 0 of the bound table is DocumentID, so the id is read from there.
				// DocumentID must stay the first column added in LoadDocuments.
				Object documentID	= gridDocuments[myHitTest.Row, 0];
				
				if(documentID != null)
				{
					LoadDocumentDetail((String)documentID);				
				}
			}
		}

		/// <summary>
		/// Fetches one document by id through m_tran, shows its name, type, data flow, creation
		/// time and size, and then lists its transactions. It is public, and it needs m_tran, so it
		/// only works after Document_Load has run.
		/// </summary>
		public void LoadDocumentDetail(string documentID)
		{
			// The id is kept even if no document is found. The delete and add-transaction handlers
			// act on this value.
			m_documentID	= documentID;

			// The list is cleared before the lookup, so a missing document leaves no stale
			// transactions. The other detail labels keep their old text.
			listTrans.Items.Clear();
			NodeBase.NodeDocumentBinary nodeDoc	=	m_tran.GetDocuments(documentID);

			if(nodeDoc != null)
			{
				txtDataType.Text		= nodeDoc.NodeDocument.type.ToString();

				txtDocDetialName.Text	= nodeDoc.NodeDocument.name;
				txtDataFlow.Text		= nodeDoc.dataFlow;
				txtCreatedOn.Text		= nodeDoc.createdOn.ToString();
				m_doc					= nodeDoc;
				// The size shown is computed from the length of the byte stream already fetched,
				// not from a stored size value.
				txtSize.Text			= NodeBase.ConvertToKB(m_doc.dataStream.Length, 0).ToString()+ " Kb";
				// Transactions load only when the document was found. A failed lookup leaves the
				// list empty, because it was cleared above.
				LoadTransactions(documentID);
			}
		}

		/// <summary>
		/// Adds one list row per transaction. The cells go in the order User, Dataflow, short
		/// created date and Status, matching the column headers set up in InitializeComponent.
		/// </summary>
		private void LoadTransactions(string documentID)
		{
			// Clearing here matters because this method also runs again after the add-transaction
			// dialog, which would otherwise duplicate the rows.
			listTrans.Items.Clear();
			ListViewItem lv;

			foreach(NodeTransaction nt in m_tran.GetNodeTransactions(documentID))
			{
				lv							= new ListViewItem(nt.UserID);
				// The Tag holds the transaction id. The double-click and add-transaction handlers
				// read it back with ToString.
				lv.Tag						= nt.TransactionID;
				lv.SubItems.Add(nt.DataFlow);
				lv.SubItems.Add(nt.CreatedOn.ToShortDateString());
				lv.SubItems.Add(nt.Status);
				listTrans.Items.Add(lv);
			}
		}

		/// <summary>
		/// Writes the bytes fetched by the last LoadDocumentDetail call. The document is not
		/// fetched again, so the file matches what the detail panel shows.
		/// </summary>
		private void cmdDownload_Click(object sender, System.EventArgs e)
		{
			if(m_doc != null)
			{
				SaveFileDialog saveFile	= new SaveFileDialog();

				saveFile.Title          = "Save File...";
				// The stored document name and its extension are suggested as the file name and
				// default extension.
				saveFile.FileName		= m_doc.NodeDocument.name;
				saveFile.DefaultExt	= Path.GetExtension(m_doc.NodeDocument.name);
				saveFile.Filter		= "All Files|*.*";

				if (saveFile.ShowDialog() == DialogResult.OK) 
				{	

					Cursor.Current			= Cursors.WaitCursor;
					try
					{
						// The save dialog has asked before an existing file is overwritten.
						FileStream fs				= File.Open(saveFile.FileName, FileMode.Create);
						System.IO.BinaryWriter bw	= new System.IO.BinaryWriter(fs);
						bw.Write(m_doc.dataStream,0, m_doc.dataStream.Length); 
						bw.Flush();
						bw.Close();
						fs.Close();
					}
					catch(Exception exe)
					{
						// Any open or write failure is reported by its message only, and the
						// handler then continues to the cursor reset.
						MessageBox.Show(this, exe.Message);
					}
				}
			}
			else
				MessageBox.Show("Please select a document.", DEFAULT_MESSAGE_CAPTION);

			// This reset runs on every path, including a cancelled dialog and a missing selection.
			Cursor.Current					= Cursors.Default;
		}

		/// <summary>
		/// Builds a new set of column styles and a new DataTable each time, fills one row per
		/// document, and binds the table to the grid. Each call replaces the previous binding, so
		/// it also serves as the refresh after an upload or delete.
		/// </summary>
		private void LoadDocuments()
		{	
			if(m_tran != null)
			{
				// Configure the Table Style
				DataGridTextBoxColumn idTextCol				= new DataGridTextBoxColumn();
				idTextCol.Format							= "";
				idTextCol.FormatInfo						= null;
				idTextCol.MappingName						= "DocumentID";
				idTextCol.NullText							= "";
				idTextCol.ReadOnly							= true;
				// A width of 0 hides the id column but keeps it in the table, where the row lookup
				// in gridDocuments_MouseUp reads it.
				idTextCol.Width								= 0;

				DataGridTextBoxColumn nameTextCol			= new DataGridTextBoxColumn();
				nameTextCol.Format							= "";
				nameTextCol.FormatInfo						= null;
				nameTextCol.HeaderText						= "Name";
				nameTextCol.MappingName						= "DocumentName";
				nameTextCol.NullText						= "";
				nameTextCol.ReadOnly						= true;
				nameTextCol.Width							= 300;

				DataGridTextBoxColumn createdOnTextCol		= new DataGridTextBoxColumn();
				// The "g" format shows the DateTime as short date plus short time in the current
				// culture.
				createdOnTextCol.Format						= "g";
				createdOnTextCol.FormatInfo					= null;
				createdOnTextCol.HeaderText					= "Created On";
				createdOnTextCol.MappingName				= "CreatedOn";
				createdOnTextCol.NullText					= "";
				createdOnTextCol.ReadOnly					= true;
				createdOnTextCol.Width						= 150;

				DataGridTextBoxColumn dataFlowTextCol		= new DataGridTextBoxColumn();
				dataFlowTextCol.Format						= "";
				dataFlowTextCol.FormatInfo					= null;
				dataFlowTextCol.HeaderText					= "Data Flow";
				dataFlowTextCol.MappingName					= "DataFlow";
				dataFlowTextCol.NullText					= "";
				dataFlowTextCol.ReadOnly					= true;
				dataFlowTextCol.Width						= 150;

				DataGridTextBoxColumn docTypeTextCol		= new DataGridTextBoxColumn();
				docTypeTextCol.Format						= "";
				docTypeTextCol.FormatInfo					= null;
				docTypeTextCol.HeaderText					= "Type";
				docTypeTextCol.MappingName					= "DocumentType";
				docTypeTextCol.NullText						= "";
				docTypeTextCol.ReadOnly						= true;
				docTypeTextCol.Width						= 50;

				// Create the documents data table
				DataTable dataTable							= new DataTable("Documents");
				// The column styles find their data through these names, so renaming a column here
				// needs the matching MappingName changed as well.
				DataColumn dataColumn						= new DataColumn("DocumentID", Type.GetType("System.String"));
				dataTable.Columns.Add(dataColumn);
				dataColumn									= new DataColumn("DocumentName", Type.GetType("System.String"));
				dataTable.Columns.Add(dataColumn);
				dataColumn									= new DataColumn("CreatedOn", Type.GetType("System.DateTime"));
				dataTable.Columns.Add(dataColumn);
				dataColumn									= new DataColumn("DataFlow", Type.GetType("System.String"));
				dataTable.Columns.Add(dataColumn);
				dataColumn									= new DataColumn("DocumentType", Type.GetType("System.String"));
				dataTable.Columns.Add(dataColumn);
				
				// The overload without an id lists the documents. The one-argument overload used
				// in LoadDocumentDetail fetches a single document.
				foreach(NodeBase.NodeDocumentBinary doc in m_tran.GetDocuments())
				{
					DataRow nRow							= dataTable.NewRow();
					nRow["DocumentID"]						= doc.documentID;
					nRow["DocumentName"]					= doc.NodeDocument.name;
					nRow["CreatedOn"]						= doc.createdOn;
					nRow["DataFlow"]						= doc.dataFlow;
					nRow["DocumentType"]					= doc.NodeDocument.type;
					dataTable.Rows.Add(nRow);
				}

				gridDocuments.DataSource										= dataTable;
				// The on-screen order of the styles differs from the table's column order: Type is
				// shown before Data Flow. Lookups use table columns, not display order.
				gridDocuments.ReformatGrid(dataTable.TableName, new DataGridColumnStyle[] {idTextCol, nameTextCol, createdOnTextCol, docTypeTextCol, dataFlowTextCol}, 1);

				// Replaces the "Documents" caption set at design time once data is bound.
				gridDocuments.CaptionText										= "Node Documents";
			}
		}

		/// <summary>
		/// The list has MultiSelect off, so the count check passes only when exactly one row is
		/// selected.
		/// </summary>
		private void listTrans_DoubleClick(object sender, System.EventArgs e)
		{
			if(listTrans.SelectedItems.Count == 1)
			{
				// One Transaction form is reused if it is still open. Otherwise a new one is
				// created under the same MDI parent.
				Transaction transaction	= Transaction.GetInstance();

				if(transaction == null || transaction.IsDisposed)
				{
					transaction				= new Transaction();
					transaction.MdiParent	= MdiParent;
				}

				// This cast assumes the form's MDI parent is the MDI window.
				MDI mdi						= (MDI)base.MdiParent;
				mdi.SetSeledtedTab(2);
				transaction.Show();

				// Details are loaded after Show, so the form is visible before it is filled.
				transaction.LoadTransactionDetail(listTrans.SelectedItems[0].Tag.ToString());
				transaction.BringToFront();
			}
		}

		/// <summary>
		/// Gathers the transaction id stored in the Tag of every row now listed, then opens the
		/// association dialog for the current document.
		/// </summary>
		private void cmdAddTrans_Click(object sender, System.EventArgs e)
		{
			ArrayList list								= new ArrayList();
			
			foreach(ListViewItem item in listTrans.Items)
			{
				list.Add(item.Tag.ToString());
			}

			DocumentTransaction documentTransaction		= new DocumentTransaction();
			// The ids already linked are passed in so the dialog can tell existing links from new
			// ones.
			documentTransaction.LoadAssociations((string[])list.ToArray(typeof(string)), m_documentID, nodeConfig.tempPath);
			
			// The dialog is modal and owned by this form, so the reload below runs only after it
			// closes.
			DialogResult result							= documentTransaction.ShowDialog(this);

			// Only an OK result reloads the list. On cancel it stays as shown.
			if(result == DialogResult.OK)
				LoadTransactions(m_documentID);
		}

		/// <summary>
		/// Asks for confirmation, then deletes the document whose id was last loaded into the
		/// detail panel, not whatever row the grid shows as current.
		/// </summary>
		private void cmdDelete_Click(object sender, System.EventArgs e)
		{			
			DialogResult result	= MessageBox.Show("Are you sure you want to delete this document?", DEFAULT_MESSAGE_CAPTION, MessageBoxButtons.OKCancel);

			if(result == DialogResult.OK)
			{
				Cursor.Current					= Cursors.WaitCursor;
				// The fields are cleared and the grid is reloaded only when the delete reports
				// success. m_documentID keeps the deleted id.
				if(m_tran.DeleteDocument(m_documentID))
				{
					CleanUp();
					LoadDocuments();
				}
				Cursor.Current					= Cursors.Default;
			}
		}

		private void gridDocuments_Navigate(object sender, System.Windows.Forms.NavigateEventArgs ne)
		{
		}

		/// <summary>
		/// Clears the detail labels, the upload inputs and the transaction list. m_doc and
		/// m_documentID are left as they are.
		/// </summary>
		private void CleanUp()
		{
			txtCreatedOn.Text			  = "";
			txtDataFlow.Text			  = "";
			txtDataFlowUpload.Text		  = "";
			txtDataType.Text			  = "";
			txtDocDetialName.Text		  = "";
			txtDocName.Text				  = "";
			txtSize.Text				  = "";
			listTrans.Items.Clear();

		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			// Cancel clears only the upload inputs. The selected document's details stay.
			txtDocName.Text		= "";
			txtDataFlowUpload.Text					= "";
		}
	}
}
