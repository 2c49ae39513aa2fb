/*
 * Shows node log entries in a read-only grid, filtered by an account name and a date range.
 * Loading the form creates the account object and sets the range, then LoadLogData calls
 * GetLogData, which asks that account object for a DataSet, and binds its single table to the grid
 * with a fixed set of column styles. The Search button is also the form's accept button, so Enter
 * repeats the query. A mouse-up on a cell selects its row, and a double-click shows that row's
 * Detail text in a message box.
 */
using System;
using System.Drawing;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;

namespace Fenrofen.Windows.NodeAdmin {
	public class Log : Fenrofen.Windows.NodeAdmin.BaseForm {
		private System.Windows.Forms.GroupBox grpCriteria;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
		private System.Windows.Forms.DataGridTextBoxColumn grdColCreatedOn;
		private System.Windows.Forms.DataGridTextBoxColumn grdColUserID;
		private System.Windows.Forms.DataGridTextBoxColumn grdColMethod;
		private NodeGrid grdResults;
		private System.Windows.Forms.DataGridTextBoxColumn grdColIP;
		private System.Windows.Forms.DataGridTextBoxColumn grdColUserAgent;
		private System.Windows.Forms.DataGridTextBoxColumn grdColDetail;
		private System.Windows.Forms.Button cmdUpload;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle2;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle3;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle4;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle5;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle6;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle7;
		/// <summary>
		/// Created in Log_Load and used for every log query; it stays null until the form has
		/// loaded.
		/// </summary>
		private Fenrofen.Web.NodeEngine.NodeAccount m_account;
		private System.Windows.Forms.DateTimePicker dtpAfter;
		private System.Windows.Forms.TextBox txtAccount;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.DateTimePicker dtpBefore;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle8;
		private static Log frmInstance;

		public static Log GetInstance() {
			return frmInstance;
		}
		private System.ComponentModel.Container components = null;

		public Log() {
			InitializeComponent();
			// Each new Log replaces the static instance, so GetInstance returns the most recently
			// constructed form, or null before any exists.
			frmInstance = this;
		}
		/// <summary>
		/// The designer's component container is disposed only on an explicit Dispose call, not
		/// when run from the finalizer.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the criteria row and the grid; the column styles are not attached to the grid
		/// here but later, when LoadLogData passes them to ReformatGrid.
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Log));
			this.grpCriteria = new System.Windows.Forms.GroupBox();
			this.dtpBefore = new System.Windows.Forms.DateTimePicker();
			this.label3 = new System.Windows.Forms.Label();
			this.dtpAfter = new System.Windows.Forms.DateTimePicker();
			this.label2 = new System.Windows.Forms.Label();
			this.cmdUpload = new System.Windows.Forms.Button();
			this.txtAccount = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle8 = new System.Windows.Forms.DataGridTableStyle();
			this.grdResults = new NodeGrid();
			this.dataGridTableStyle7 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle6 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle5 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle4 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle3 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTableStyle2 = new System.Windows.Forms.DataGridTableStyle();
			this.grdColCreatedOn = new System.Windows.Forms.DataGridTextBoxColumn();
			this.grdColUserID = new System.Windows.Forms.DataGridTextBoxColumn();
			this.grdColMethod = new System.Windows.Forms.DataGridTextBoxColumn();
			this.grdColIP = new System.Windows.Forms.DataGridTextBoxColumn();
			this.grdColUserAgent = new System.Windows.Forms.DataGridTextBoxColumn();
			this.grdColDetail = new System.Windows.Forms.DataGridTextBoxColumn();
			this.grpCriteria.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdResults)).BeginInit();
			this.SuspendLayout();
			// 
			// grpCriteria
			// 
			this.grpCriteria.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grpCriteria.Controls.Add(this.dtpBefore);
			this.grpCriteria.Controls.Add(this.label3);
			this.grpCriteria.Controls.Add(this.dtpAfter);
			this.grpCriteria.Controls.Add(this.label2);
			this.grpCriteria.Controls.Add(this.cmdUpload);
			this.grpCriteria.Controls.Add(this.txtAccount);
			this.grpCriteria.Controls.Add(this.label1);
			this.grpCriteria.Location = new System.Drawing.Point(5, 5);
			this.grpCriteria.Name = "grpCriteria";
			this.grpCriteria.Size = new System.Drawing.Size(799, 44);
			this.grpCriteria.TabIndex = 0;
			this.grpCriteria.TabStop = false;
			this.grpCriteria.Text = "Log Query Criteria";
			// 
			// dtpBefore
			// 
			this.dtpBefore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.dtpBefore.DropDownAlign = System.Windows.Forms.LeftRightAlignment.Right;
			this.dtpBefore.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpBefore.Location = new System.Drawing.Point(488, 16);
			this.dtpBefore.Name = "dtpBefore";
			this.dtpBefore.Size = new System.Drawing.Size(100, 21);
			this.dtpBefore.TabIndex = 14;
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.label3.Location = new System.Drawing.Point(435, 20);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(50, 14);
			this.label3.TabIndex = 13;
			this.label3.Text = "Before:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dtpAfter
			// 
			this.dtpAfter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.dtpAfter.DropDownAlign = System.Windows.Forms.LeftRightAlignment.Right;
			this.dtpAfter.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpAfter.Location = new System.Drawing.Point(332, 17);
			this.dtpAfter.Name = "dtpAfter";
			this.dtpAfter.Size = new System.Drawing.Size(100, 21);
			this.dtpAfter.TabIndex = 11;
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.label2.Location = new System.Drawing.Point(286, 20);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(40, 14);
			this.label2.TabIndex = 10;
			this.label2.Text = "After:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cmdUpload
			// 
			this.cmdUpload.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cmdUpload.Location = new System.Drawing.Point(732, 17);
			this.cmdUpload.Name = "cmdUpload";
			this.cmdUpload.Size = new System.Drawing.Size(61, 21);
			this.cmdUpload.TabIndex = 9;
			this.cmdUpload.Text = "Search";
			this.cmdUpload.Click += new System.EventHandler(this.cmdUpload_Click);
			// 
			// txtAccount
			// 
			this.txtAccount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.txtAccount.Location = new System.Drawing.Point(109, 17);
			this.txtAccount.Name = "txtAccount";
			this.txtAccount.Size = new System.Drawing.Size(171, 20);
			this.txtAccount.TabIndex = 8;
			this.txtAccount.Text = "";
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.label1.Location = new System.Drawing.Point(6, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 14);
			this.label1.TabIndex = 7;
			this.label1.Text = "Account Name:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dataGridTableStyle1
			// 
			this.dataGridTableStyle1.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridTableStyle1.DataGrid = this.grdResults;
			this.dataGridTableStyle1.HeaderBackColor = System.Drawing.Color.Black;
			this.dataGridTableStyle1.HeaderForeColor = System.Drawing.Color.White;
			this.dataGridTableStyle1.MappingName = "";
			this.dataGridTableStyle1.ReadOnly = true;
			this.dataGridTableStyle1.RowHeadersVisible = false;
			this.dataGridTableStyle1.SelectionBackColor = System.Drawing.Color.Brown;
			// 
			// dataGridTableStyle8
			// 
			this.dataGridTableStyle8.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridTableStyle8.DataGrid = this.grdResults;
			this.dataGridTableStyle8.HeaderBackColor = System.Drawing.Color.Black;
			this.dataGridTableStyle8.HeaderForeColor = System.Drawing.Color.White;
			this.dataGridTableStyle8.MappingName = "";
			this.dataGridTableStyle8.ReadOnly = true;
			this.dataGridTableStyle8.RowHeadersVisible = false;
			this.dataGridTableStyle8.SelectionBackColor = System.Drawing.Color.Brown;
			// 
			// grdResults
			// 
			this.grdResults.AllowNavigation = false;
			this.grdResults.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.grdResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grdResults.BackColor = System.Drawing.Color.Gainsboro;
			this.grdResults.BackgroundColor = System.Drawing.Color.DarkGray;
			this.grdResults.CaptionBackColor = System.Drawing.Color.Olive;
			this.grdResults.CaptionFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.grdResults.CaptionForeColor = System.Drawing.Color.Black;
			this.grdResults.CaptionText = "Node Log";
			this.grdResults.CausesValidation = false;
			this.grdResults.DataMember = "";
			this.grdResults.FlatMode = true;
			this.grdResults.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.grdResults.ForeColor = System.Drawing.Color.Black;
			this.grdResults.GridLineColor = System.Drawing.Color.Silver;
			this.grdResults.HeaderBackColor = System.Drawing.Color.Black;
			this.grdResults.HeaderFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.grdResults.HeaderForeColor = System.Drawing.Color.White;
			this.grdResults.LinkColor = System.Drawing.Color.DarkSlateBlue;
			this.grdResults.Location = new System.Drawing.Point(5, 55);
			this.grdResults.Name = "grdResults";
			this.grdResults.ParentRowsBackColor = System.Drawing.Color.LightGray;
			this.grdResults.ParentRowsForeColor = System.Drawing.Color.Black;
			this.grdResults.ParentRowsVisible = false;
			this.grdResults.PreferredColumnWidth = 100;
			this.grdResults.ReadOnly = true;
			this.grdResults.RowHeadersVisible = false;
			this.grdResults.SelectionBackColor = System.Drawing.Color.Brown;
			this.grdResults.SelectionForeColor = System.Drawing.Color.White;
			this.grdResults.Size = new System.Drawing.Size(799, 361);
			this.grdResults.TabIndex = 1;
			this.grdResults.DoubleClick += new System.EventHandler(this.grdResults_DoubleClick);
			this.grdResults.MouseUp += new System.Windows.Forms.MouseEventHandler(this.grdResults_MouseUp);
			// 
			// dataGridTableStyle7
			// 
			this.dataGridTableStyle7.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridTableStyle7.DataGrid = this.grdResults;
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
			this.dataGridTableStyle6.DataGrid = this.grdResults;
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
			this.dataGridTableStyle5.DataGrid = this.grdResults;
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
			this.dataGridTableStyle4.DataGrid = this.grdResults;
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
			this.dataGridTableStyle3.DataGrid = this.grdResults;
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
			this.dataGridTableStyle2.DataGrid = this.grdResults;
			this.dataGridTableStyle2.HeaderBackColor = System.Drawing.Color.Black;
			this.dataGridTableStyle2.HeaderForeColor = System.Drawing.Color.White;
			this.dataGridTableStyle2.MappingName = "";
			this.dataGridTableStyle2.ReadOnly = true;
			this.dataGridTableStyle2.RowHeadersVisible = false;
			this.dataGridTableStyle2.SelectionBackColor = System.Drawing.Color.Brown;
			// 
			// grdColCreatedOn
			// 
			this.grdColCreatedOn.Format = "g";
			this.grdColCreatedOn.FormatInfo = null;
			this.grdColCreatedOn.HeaderText = "Created On";
			this.grdColCreatedOn.MappingName = "CreatedOn";
			this.grdColCreatedOn.NullText = "";
			this.grdColCreatedOn.ReadOnly = true;
			this.grdColCreatedOn.Width = 150;
			// 
			// grdColUserID
			// 
			this.grdColUserID.Format = "";
			this.grdColUserID.FormatInfo = null;
			this.grdColUserID.HeaderText = "Account";
			this.grdColUserID.MappingName = "UserID";
			this.grdColUserID.NullText = "";
			this.grdColUserID.ReadOnly = true;
			this.grdColUserID.Width = 125;
			// 
			// grdColMethod
			// 
			this.grdColMethod.Format = "";
			this.grdColMethod.FormatInfo = null;
			this.grdColMethod.HeaderText = "Method Name";
			this.grdColMethod.MappingName = "Method";
			this.grdColMethod.NullText = "";
			this.grdColMethod.ReadOnly = true;
			this.grdColMethod.Width = 150;
			// 
			// grdColIP
			// 
			this.grdColIP.Format = "";
			this.grdColIP.FormatInfo = null;
			this.grdColIP.HeaderText = "Host Address";
			this.grdColIP.MappingName = "UserHostAddress";
			this.grdColIP.NullText = "";
			this.grdColIP.ReadOnly = true;
			this.grdColIP.Width = -1;
			// 
			// grdColUserAgent
			// 
			this.grdColUserAgent.Format = "";
			this.grdColUserAgent.FormatInfo = null;
			this.grdColUserAgent.HeaderText = "User Agent";
			this.grdColUserAgent.MappingName = "UserAgent";
			this.grdColUserAgent.NullText = "";
			this.grdColUserAgent.ReadOnly = true;
			this.grdColUserAgent.Width = 75;
			// 
			// grdColDetail
			// 
			this.grdColDetail.Format = "";
			this.grdColDetail.FormatInfo = null;
			this.grdColDetail.HeaderText = "Detail";
			this.grdColDetail.MappingName = "Detail";
			this.grdColDetail.NullText = "";
			this.grdColDetail.ReadOnly = true;
			this.grdColDetail.Width = -1;
			// 
			// Log
			// 
			this.AcceptButton = this.cmdUpload;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(808, 421);
			this.Controls.Add(this.grdResults);
			this.Controls.Add(this.grpCriteria);
			this.DockPadding.Bottom = 10;
			this.DockPadding.Left = 5;
			this.DockPadding.Right = 5;
			this.DockPadding.Top = 5;
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Log";
			this.Text = "Node Log Viewer";
			this.Load += new System.EventHandler(this.Log_Load);
			this.grpCriteria.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grdResults)).EndInit();
			this.ResumeLayout(false);

		}

		private void Log_Load(object sender, System.EventArgs e) {
			m_account = new Fenrofen.Web.NodeEngine.NodeAccount();

			// The default range covers the last month up to today, and the first query runs as
			// soon as the form loads.
			dtpAfter.Value = DateTime.Today.AddMonths(-1);
			dtpBefore.Value = DateTime.Today;

			LoadLogData();
		}

		private void cmdUpload_Click(object sender, System.EventArgs e) {
			// The wait cursor covers the synchronous query, which blocks the UI thread.
			Cursor.Current = Cursors.WaitCursor;
			LoadLogData();
			Cursor.Current = Cursors.Default;
		}

		private void LoadLogData() {
			// Log_Load creates m_account, so any search before the form has loaded does nothing.
			if (m_account != null) {
				// The picker dates carry no time of day, so one day is added to the upper bound to
				// take in entries from the whole "Before" day. For example, Before = 10 June
				// queries up to 11 June 00:00.
				DataSet ds = GetLogData(txtAccount.Text, dtpAfter.Value, dtpBefore.Value.AddDays(1));
				// Only a result with exactly one table is bound; otherwise the grid keeps its
				// previous rows.
				if (ds != null && ds.Tables.Count == 1) {
					grdResults.DataSource = ds.Tables[0];
					grdResults.ReformatGrid(ds.Tables[0].TableName, 
											new DataGridColumnStyle[] {grdColCreatedOn, 
																	   grdColUserID,
																	   grdColMethod,
																	   grdColDetail},
											3);	
				}
			}
		}

		/// <summary>
		/// Public wrapper over the account object's GetLog; it needs Log_Load to have run first,
		/// because it reads m_account without the null check that LoadLogData makes.
		/// </summary>
		public DataSet GetLogData(string account, DateTime fromDate, DateTime toDate) {
			return m_account.GetLog(account, fromDate, toDate);
		}


		private void grdResults_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			// MouseUp reports coordinates already relative to the grid, so they are hit-tested as
			// they are.
			Point pt = new Point( e.X, e.Y );
			DataGrid.HitTestInfo hti = grdResults.HitTest(pt);
			if (hti.Type == DataGrid.HitTestType.Cell) {
				// Selects the whole row under a clicked cell so the highlighted row matches the
				// one a double-click will read.
				grdResults.CurrentCell = new DataGridCell (hti.Row,hti.Column);
				grdResults.Select(hti.Row);	
			}
		}

		private void Log_DoubleClick(object sender, System.EventArgs e) {
			Point pt = grdResults.PointToClient(Cursor.Position);
			DataGrid.HitTestInfo hti = grdResults.HitTest(pt);
			if (hti.Type == DataGrid.HitTestType.Cell) {
				MessageBox.Show(hti.Row.ToString());
			}
		}

		private void grdResults_DoubleClick(object sender, System.EventArgs e) {
			// DoubleClick carries no mouse position, so the current screen cursor position is
			// converted to grid coordinates before the hit test.
			Point pt = grdResults.PointToClient(Cursor.Position);
			DataGrid.HitTestInfo hti = grdResults.HitTest(pt);
			if (hti.Type == DataGrid.HitTestType.Cell) {
				// Column 3 here is the fourth style passed to ReformatGrid, the Detail column;
				// reordering that array changes which text this shows.
				MessageBox.Show(this, grdResults[hti.Row,3].ToString(),"Details:");
			}
		}
	}
}
