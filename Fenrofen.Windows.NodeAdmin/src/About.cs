/*
 * One form serves two roles, chosen by the constructor flag. It is either a fixed dialog with an
 * OK button, or a borderless splash with no taskbar entry and no OK button. The version line
 * always comes from the executing assembly. Status is public so the code showing the splash can
 * write progress text onto it.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Fenrofen.Windows.NodeAdmin
{
	/// <summary>
	/// The About box, and without its OK button the splash shown while the MDI loads.
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblVersion;
		/// <summary>
		/// Public, unlike the other labels, so a caller can set its text while the splash is up.
		/// </summary>
		public System.Windows.Forms.Label Status;
		private System.Windows.Forms.Button cmdOK;
		private System.ComponentModel.Container components = null;

		public About(bool isAboutBox)
		{
			InitializeComponent();
			lblVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
			if (isAboutBox)
			{
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
				this.Text = "About NodeAdmin";
				// As a splash, Status keeps no text until a caller sets it.
				this.Status.Text = "Exchange Network node administration";
			}
			else
			{
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
				this.ShowInTaskbar = false;
				// Hiding the button removes the only visible way to close the form; the splash's
				// owner is expected to close it.
				this.cmdOK.Visible = false;
			}
		}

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
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.Status = new System.Windows.Forms.Label();
			this.cmdOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Font = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(16, 16);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(328, 28);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "NodeAdmin";
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(16, 48);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(328, 16);
			this.lblVersion.TabIndex = 1;
			// 
			// Status
			// 
			this.Status.Location = new System.Drawing.Point(16, 80);
			this.Status.Name = "Status";
			this.Status.Size = new System.Drawing.Size(328, 16);
			this.Status.TabIndex = 2;
			// 
			// cmdOK
			// 
			this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdOK.Location = new System.Drawing.Point(269, 108);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(75, 23);
			this.cmdOK.TabIndex = 3;
			this.cmdOK.Text = "OK";
			// 
			// About
			// 
			this.AcceptButton = this.cmdOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(360, 142);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.Status);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblTitle);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);

		}
		#endregion
	}
}
