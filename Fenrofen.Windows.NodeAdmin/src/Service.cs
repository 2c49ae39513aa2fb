/*
 * Lists the node's services and edits, creates, deletes and imports them through NodeService. The
 * list box is rebound from GetNodeServices after load, after a successful save or import, and
 * after a confirmed delete. m_service is shared by every handler. It is either the NodeService
 * bound to the selected item or a blank one from ClearService, and Save and Delete act on it.
 */
namespace Fenrofen.Windows.NodeAdmin
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Fenrofen.Web.NodeEngine;

	/// <summary>
	/// The node's published services; an interface's operations are imported from its WSDL.
	/// </summary>
	public class Service : Fenrofen.Windows.NodeAdmin.BaseForm
	{
		private System.Windows.Forms.GroupBox grpServices;
		private System.Windows.Forms.ListBox lstServices;
		private System.Windows.Forms.GroupBox grpDetail;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.ComboBox cboType;
		private System.Windows.Forms.TextBox txtDataFlow;
		private System.Windows.Forms.TextBox txtDataSource;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.CheckBox chkActive;
		private System.Windows.Forms.Label txtCreatedOn;
		private System.Windows.Forms.Button cmdNew;
		private System.Windows.Forms.Button cmdSave;
		private System.Windows.Forms.Button cmdDelete;
		private System.Windows.Forms.Button cmdImport;
		private Fenrofen.Web.NodeEngine.NodeService m_service;
		private static Service frmInstance;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Returns the most recently constructed Service form, or null before one exists.
		/// </summary>
		public static Service GetInstance()
		{
			return frmInstance;
		}

		public Service()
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
			this.grpServices = new System.Windows.Forms.GroupBox();
			this.lstServices = new System.Windows.Forms.ListBox();
			this.grpDetail = new System.Windows.Forms.GroupBox();
			this.txtCreatedOn = new System.Windows.Forms.Label();
			this.chkActive = new System.Windows.Forms.CheckBox();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.txtDataSource = new System.Windows.Forms.TextBox();
			this.txtDataFlow = new System.Windows.Forms.TextBox();
			this.cboType = new System.Windows.Forms.ComboBox();
			this.txtName = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.cmdNew = new System.Windows.Forms.Button();
			this.cmdSave = new System.Windows.Forms.Button();
			this.cmdDelete = new System.Windows.Forms.Button();
			this.cmdImport = new System.Windows.Forms.Button();
			this.grpServices.SuspendLayout();
			this.grpDetail.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpServices
			// 
			this.grpServices.Controls.Add(this.lstServices);
			this.grpServices.Location = new System.Drawing.Point(8, 8);
			this.grpServices.Name = "grpServices";
			this.grpServices.Size = new System.Drawing.Size(240, 348);
			this.grpServices.TabIndex = 0;
			this.grpServices.TabStop = false;
			this.grpServices.Text = "Services";
			// 
			// lstServices
			// 
			this.lstServices.Location = new System.Drawing.Point(8, 20);
			this.lstServices.Name = "lstServices";
			this.lstServices.Size = new System.Drawing.Size(224, 316);
			this.lstServices.TabIndex = 0;
			this.lstServices.SelectedIndexChanged += new System.EventHandler(this.lstServices_SelectedIndexChanged);
			// 
			// grpDetail
			// 
			this.grpDetail.Controls.Add(this.txtCreatedOn);
			this.grpDetail.Controls.Add(this.chkActive);
			this.grpDetail.Controls.Add(this.txtDescription);
			this.grpDetail.Controls.Add(this.txtDataSource);
			this.grpDetail.Controls.Add(this.txtDataFlow);
			this.grpDetail.Controls.Add(this.cboType);
			this.grpDetail.Controls.Add(this.txtName);
			this.grpDetail.Controls.Add(this.label6);
			this.grpDetail.Controls.Add(this.label5);
			this.grpDetail.Controls.Add(this.label4);
			this.grpDetail.Controls.Add(this.label3);
			this.grpDetail.Controls.Add(this.label2);
			this.grpDetail.Controls.Add(this.label1);
			this.grpDetail.Location = new System.Drawing.Point(256, 8);
			this.grpDetail.Name = "grpDetail";
			this.grpDetail.Size = new System.Drawing.Size(456, 308);
			this.grpDetail.TabIndex = 1;
			this.grpDetail.TabStop = false;
			this.grpDetail.Text = "Service Details";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Name:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(136, 21);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(304, 21);
			this.txtName.TabIndex = 1;
			this.txtName.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 50);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(120, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "Type:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cboType
			// 
			this.cboType.Location = new System.Drawing.Point(136, 47);
			this.cboType.Name = "cboType";
			this.cboType.Size = new System.Drawing.Size(160, 21);
			this.cboType.TabIndex = 3;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 76);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(120, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "Data flow:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtDataFlow
			// 
			this.txtDataFlow.Location = new System.Drawing.Point(136, 73);
			this.txtDataFlow.Name = "txtDataFlow";
			this.txtDataFlow.Size = new System.Drawing.Size(304, 21);
			this.txtDataFlow.TabIndex = 5;
			this.txtDataFlow.Text = "";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 102);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(120, 16);
			this.label4.TabIndex = 6;
			this.label4.Text = "Data source:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtDataSource
			// 
			this.txtDataSource.Location = new System.Drawing.Point(136, 99);
			this.txtDataSource.Name = "txtDataSource";
			this.txtDataSource.Size = new System.Drawing.Size(304, 21);
			this.txtDataSource.TabIndex = 7;
			this.txtDataSource.Text = "";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 128);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(120, 16);
			this.label5.TabIndex = 8;
			this.label5.Text = "Description:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtDescription
			// 
			this.txtDescription.Location = new System.Drawing.Point(136, 125);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDescription.Size = new System.Drawing.Size(304, 120);
			this.txtDescription.TabIndex = 9;
			this.txtDescription.Text = "";
			// 
			// chkActive
			// 
			this.chkActive.Location = new System.Drawing.Point(136, 253);
			this.chkActive.Name = "chkActive";
			this.chkActive.Size = new System.Drawing.Size(160, 20);
			this.chkActive.TabIndex = 10;
			this.chkActive.Text = "Active";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 280);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(120, 16);
			this.label6.TabIndex = 11;
			this.label6.Text = "Created on:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtCreatedOn
			// 
			this.txtCreatedOn.Location = new System.Drawing.Point(136, 280);
			this.txtCreatedOn.Name = "txtCreatedOn";
			this.txtCreatedOn.Size = new System.Drawing.Size(304, 16);
			this.txtCreatedOn.TabIndex = 12;
			// 
			// cmdNew
			// 
			this.cmdNew.Location = new System.Drawing.Point(368, 324);
			this.cmdNew.Name = "cmdNew";
			this.cmdNew.Size = new System.Drawing.Size(80, 23);
			this.cmdNew.TabIndex = 2;
			this.cmdNew.Text = "New";
			this.cmdNew.Click += new System.EventHandler(this.cmdNew_Click);
			// 
			// cmdSave
			// 
			this.cmdSave.Location = new System.Drawing.Point(456, 324);
			this.cmdSave.Name = "cmdSave";
			this.cmdSave.Size = new System.Drawing.Size(80, 23);
			this.cmdSave.TabIndex = 3;
			this.cmdSave.Text = "Save";
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			// 
			// cmdDelete
			// 
			this.cmdDelete.Location = new System.Drawing.Point(544, 324);
			this.cmdDelete.Name = "cmdDelete";
			this.cmdDelete.Size = new System.Drawing.Size(80, 23);
			this.cmdDelete.TabIndex = 4;
			this.cmdDelete.Text = "Delete";
			this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
			// 
			// cmdImport
			// 
			this.cmdImport.Location = new System.Drawing.Point(632, 324);
			this.cmdImport.Name = "cmdImport";
			this.cmdImport.Size = new System.Drawing.Size(80, 23);
			this.cmdImport.TabIndex = 5;
			this.cmdImport.Text = "Import";
			this.cmdImport.Click += new System.EventHandler(this.cmdImport_Click);
			// 
			// Service
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(720, 364);
			this.Controls.Add(this.cmdImport);
			this.Controls.Add(this.cmdDelete);
			this.Controls.Add(this.cmdSave);
			this.Controls.Add(this.cmdNew);
			this.Controls.Add(this.grpDetail);
			this.Controls.Add(this.grpServices);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "Service";
			this.Text = "Node Services";
			this.Load += new System.EventHandler(this.Service_Load);
			this.grpServices.ResumeLayout(false);
			this.grpDetail.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void Service_Load(object sender, System.EventArgs e)
		{
			// This instance only serves the first GetNodeServices call.
			m_service = new Fenrofen.Web.NodeEngine.NodeService();
			// cboType holds the ServiceType names but stays editable, so CopyFields sends whatever
			// text is typed.
			cboType.Items.AddRange(Enum.GetNames(typeof(NodeBase.ServiceType)));
			LoadServices(string.Empty);
		}

		/// <summary>
		/// Rebinds the service list and selects serviceID, or nothing (a new service) when it is empty.
		/// </summary>
		private void LoadServices(string serviceID)
		{
			// Binding a list makes the ListBox select its first item and raise
			// SelectedIndexChanged, which loads that service into m_service.
			lstServices.DataSource = m_service.GetNodeServices();
			lstServices.DisplayMember = "ServiceNameWithType";
			lstServices.ValueMember = "ServiceID";
			// For an empty ID the deselect must be followed by ClearService, or m_service would
			// still be the first service and Save would overwrite it. A non-empty ID selects the
			// matching ServiceID, whose SelectedIndexChanged loads its fields.
			if(serviceID == string.Empty)
			{
				lstServices.SelectedIndex = -1;
				ClearService();
			}
			else
				lstServices.SelectedValue = serviceID;
		}

		private void lstServices_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// With nothing selected (index -1), the fields and m_service are left as they are.
			NodeService service = lstServices.SelectedItem as NodeService;
			if(service == null)
				return;
			// m_service is the bound item itself, so Save writes the edited fields into it before
			// SaveNodeService runs.
			m_service = service;
			txtName.Text = m_service.ServiceName;
			cboType.Text = m_service.ServiceTypeName;
			txtDataFlow.Text = m_service.DataFlow;
			txtDataSource.Text = m_service.DataSourceDescription;
			txtDescription.Text = m_service.ServiceDescription;
			chkActive.Checked = m_service.Active;
			txtCreatedOn.Text = m_service.CreatedOn.ToString();
		}

		private void ClearService()
		{
			m_service = new Fenrofen.Web.NodeEngine.NodeService();
			txtName.Text = "";
			cboType.Text = "";
			txtDataFlow.Text = "";
			txtDataSource.Text = "";
			txtDescription.Text = "";
			chkActive.Checked = false;
			txtCreatedOn.Text = "";
		}

		private void CopyFields(NodeService service)
		{
			// ServiceID and CreatedOn are not copied, so the target keeps whatever ServiceID it
			// has, which is empty for a blank service.
			service.ServiceName = txtName.Text;
			service.ServiceTypeName = cboType.Text;
			service.DataFlow = txtDataFlow.Text;
			service.DataSourceDescription = txtDataSource.Text;
			service.ServiceDescription = txtDescription.Text;
			service.Active = chkActive.Checked;
		}

		private void cmdNew_Click(object sender, System.EventArgs e)
		{
			LoadServices(string.Empty);
			txtName.Focus();
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			CopyFields(m_service);
			// An empty string means failure; otherwise the returned ID is reselected after the
			// rebind so the saved service stays shown.
			string serviceID = m_service.SaveNodeService();
			if(serviceID == string.Empty)
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show(this, "The service could not be saved.", DEFAULT_MESSAGE_CAPTION);
				return;
			}
			LoadServices(serviceID);
			Cursor.Current = Cursors.Default;
		}

		private void cmdDelete_Click(object sender, System.EventArgs e)
		{
			// A blank service has an empty ServiceID, so Delete does nothing until a saved service
			// is selected.
			if(m_service.ServiceID == string.Empty)
				return;
			System.Windows.Forms.DialogResult result;
			result = MessageBox.Show("Are you sure you want to delete this service?", DEFAULT_MESSAGE_CAPTION,
				System.Windows.Forms.MessageBoxButtons.OKCancel);

			if(result == System.Windows.Forms.DialogResult.OK)
			{
				Cursor.Current = Cursors.WaitCursor;
				m_service.DeleteService(m_service.ServiceID);
				// Rebinding with an empty ID leaves nothing selected and m_service blank.
				LoadServices(string.Empty);
				Cursor.Current = Cursors.Default;
			}
		}

		private void cmdImport_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			// A fresh service, so each operation is saved as a new service and the selected one
			// is not overwritten.
			NodeService service = new Fenrofen.Web.NodeEngine.NodeService();
			CopyFields(service);
			// On failure the list and m_service stay as they were; on success nothing is
			// reselected, since the call returns only a bool.
			if(!service.SaveNodeServiceInterface())
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show(this, "The interface could not be imported.", DEFAULT_MESSAGE_CAPTION);
				return;
			}
			LoadServices(string.Empty);
			Cursor.Current = Cursors.Default;
		}
	}
}
