/*
 * Shows the node's current status from NodeStatus and lets the user set a new one along with the
 * process-immediately flag. On load, the drop-down is bound to GetNodeStatusList before LoadStatus
 * fills the labels, controls and the MDI parent's status bar. Save hands the choice to
 * SetNodeStatus and then reloads.
 */
namespace Fenrofen.Windows.NodeAdmin
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Fenrofen.Web.NodeEngine;

	/// <summary>
	/// The node's current status; a new status and the "process requests immediately" flag are saved here.
	/// </summary>
	public class Status : Fenrofen.Windows.NodeAdmin.BaseForm
	{
		private System.Windows.Forms.GroupBox grpCurrent;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label txtStatus;
		private System.Windows.Forms.Label txtDescription;
		private System.Windows.Forms.Label txtChangedBy;
		private System.Windows.Forms.Label txtChangedOn;
		private System.Windows.Forms.GroupBox grpChange;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox cboStatus;
		private System.Windows.Forms.CheckBox chkProcessImmediately;
		private System.Windows.Forms.Button cmdSave;
		/// <summary>
		/// One NodeStatus is both the loader and the holder of the current values; GetNodeStatus
		/// refills its properties before LoadStatus reads them.
		/// </summary>
		private Fenrofen.Web.NodeEngine.NodeStatus m_status;
		private static Status frmInstance;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Returns the most recently constructed Status form, or null before one exists.
		/// </summary>
		public static Status GetInstance()
		{
			return frmInstance;
		}

		public Status()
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
			this.grpCurrent = new System.Windows.Forms.GroupBox();
			this.txtChangedOn = new System.Windows.Forms.Label();
			this.txtChangedBy = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.Label();
			this.txtStatus = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.grpChange = new System.Windows.Forms.GroupBox();
			this.cmdSave = new System.Windows.Forms.Button();
			this.chkProcessImmediately = new System.Windows.Forms.CheckBox();
			this.cboStatus = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.grpCurrent.SuspendLayout();
			this.grpChange.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpCurrent
			// 
			this.grpCurrent.Controls.Add(this.txtChangedOn);
			this.grpCurrent.Controls.Add(this.txtChangedBy);
			this.grpCurrent.Controls.Add(this.txtDescription);
			this.grpCurrent.Controls.Add(this.txtStatus);
			this.grpCurrent.Controls.Add(this.label4);
			this.grpCurrent.Controls.Add(this.label3);
			this.grpCurrent.Controls.Add(this.label2);
			this.grpCurrent.Controls.Add(this.label1);
			this.grpCurrent.Location = new System.Drawing.Point(8, 8);
			this.grpCurrent.Name = "grpCurrent";
			this.grpCurrent.Size = new System.Drawing.Size(464, 120);
			this.grpCurrent.TabIndex = 0;
			this.grpCurrent.TabStop = false;
			this.grpCurrent.Text = "Current Status";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(104, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Status:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtStatus
			// 
			this.txtStatus.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtStatus.Location = new System.Drawing.Point(120, 24);
			this.txtStatus.Name = "txtStatus";
			this.txtStatus.Size = new System.Drawing.Size(336, 16);
			this.txtStatus.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 46);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(104, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "Description:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtDescription
			// 
			this.txtDescription.Location = new System.Drawing.Point(120, 46);
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.Size = new System.Drawing.Size(336, 28);
			this.txtDescription.TabIndex = 3;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 76);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(104, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "Changed by:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtChangedBy
			// 
			this.txtChangedBy.Location = new System.Drawing.Point(120, 76);
			this.txtChangedBy.Name = "txtChangedBy";
			this.txtChangedBy.Size = new System.Drawing.Size(336, 16);
			this.txtChangedBy.TabIndex = 5;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 96);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(104, 16);
			this.label4.TabIndex = 6;
			this.label4.Text = "Changed on:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtChangedOn
			// 
			this.txtChangedOn.Location = new System.Drawing.Point(120, 96);
			this.txtChangedOn.Name = "txtChangedOn";
			this.txtChangedOn.Size = new System.Drawing.Size(336, 16);
			this.txtChangedOn.TabIndex = 7;
			// 
			// grpChange
			// 
			this.grpChange.Controls.Add(this.cmdSave);
			this.grpChange.Controls.Add(this.chkProcessImmediately);
			this.grpChange.Controls.Add(this.cboStatus);
			this.grpChange.Controls.Add(this.label5);
			this.grpChange.Location = new System.Drawing.Point(8, 136);
			this.grpChange.Name = "grpChange";
			this.grpChange.Size = new System.Drawing.Size(464, 80);
			this.grpChange.TabIndex = 1;
			this.grpChange.TabStop = false;
			this.grpChange.Text = "Change Status";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 24);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(104, 16);
			this.label5.TabIndex = 0;
			this.label5.Text = "New status:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cboStatus
			// 
			this.cboStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboStatus.Location = new System.Drawing.Point(120, 21);
			this.cboStatus.Name = "cboStatus";
			this.cboStatus.Size = new System.Drawing.Size(160, 21);
			this.cboStatus.TabIndex = 1;
			// 
			// chkProcessImmediately
			// 
			this.chkProcessImmediately.Location = new System.Drawing.Point(120, 48);
			this.chkProcessImmediately.Name = "chkProcessImmediately";
			this.chkProcessImmediately.Size = new System.Drawing.Size(240, 20);
			this.chkProcessImmediately.TabIndex = 2;
			this.chkProcessImmediately.Text = "Process requests immediately";
			// 
			// cmdSave
			// 
			this.cmdSave.Location = new System.Drawing.Point(376, 46);
			this.cmdSave.Name = "cmdSave";
			this.cmdSave.Size = new System.Drawing.Size(80, 23);
			this.cmdSave.TabIndex = 3;
			this.cmdSave.Text = "Save";
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			// 
			// Status
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(480, 224);
			this.Controls.Add(this.grpChange);
			this.Controls.Add(this.grpCurrent);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "Status";
			this.Text = "Node Status";
			this.Load += new System.EventHandler(this.Status_Load);
			this.grpCurrent.ResumeLayout(false);
			this.grpChange.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void Status_Load(object sender, System.EventArgs e)
		{
			m_status = new Fenrofen.Web.NodeEngine.NodeStatus();
			cboStatus.DataSource = m_status.GetNodeStatusList();
			cboStatus.DisplayMember = "StatusName";
			cboStatus.ValueMember = "StatusID";
			LoadStatus();
		}

		private void LoadStatus()
		{
			// The form must have an MDI parent of type MDI, since the last step casts MdiParent to
			// update its status bar. Selecting by (int)Status matches the StatusID values the
			// drop-down was bound to.
			m_status.GetNodeStatus();
			txtStatus.Text = m_status.StatusName;
			txtDescription.Text = m_status.Description;
			txtChangedBy.Text = m_status.LastChangedBy;
			txtChangedOn.Text = m_status.LastChangedOn.ToString();
			cboStatus.SelectedValue = (int)m_status.Status;
			chkProcessImmediately.Checked = m_status.ProcessRequestsImmediately;
			((MDI)this.MdiParent).UpdateStatusBar(m_status.StatusName, m_status.LastChangedBy);
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			// cboStatus is a DropDownList, so the value is one of the bound StatusIDs, unboxed to
			// int and then converted to the enum.
			NodeStatus.StatusType type = (NodeStatus.StatusType)(int)cboStatus.SelectedValue;
			if(!m_status.SetNodeStatus(type, Environment.UserName, chkProcessImmediately.Checked))
				MessageBox.Show(this, "The node status could not be saved.", DEFAULT_MESSAGE_CAPTION);
			// Reloading runs even after a failed save, so the labels and controls revert to the
			// stored status.
			LoadStatus();
			Cursor.Current = Cursors.Default;
		}
	}
}
