/*
 * Runs the NodeAdmin main window, an MDI container with a left panel of icon buttons and a
 * four-panel status bar. Main lets only one copy run per executable path: if another process is
 * found, it restores and focuses that window and returns instead of opening a new one. On Load, a
 * splash form reports progress while preferences are created and the buttons are built. Clicking a
 * button replaces that section's child form with a new instance, and SetSeledtedTab and
 * UpdateStatusBar let other code move the highlight and set the status text.
 */
namespace Fenrofen.Windows.NodeAdmin
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Diagnostics;
	using System.Reflection;
	using System.Runtime.InteropServices;


	public class MDI : System.Windows.Forms.Form
	{
		// Win32 ShowWindowAsync 
		const int WS_SHOWNORMAL = 1;

		[DllImport("User32.dll")]
		private static extern bool ShowWindowAsync ( IntPtr hWnd, int cmdShow );

		[DllImport("User32.dll")]
		private static extern bool SetForegroundWindow ( IntPtr hWnd );

		private System.Windows.Forms.StatusBar statusMDI;
		private System.Windows.Forms.StatusBarPanel statusPanelLeft;
		private System.Windows.Forms.StatusBarPanel statusPanelRight;
		private System.Windows.Forms.MainMenu menuMDI;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemContent;
		private System.Windows.Forms.Panel panelIcons;
		private System.Windows.Forms.StatusBarPanel statusBarPanelLeftLeft;
		private System.Windows.Forms.StatusBarPanel statusBarPanelRightRight;
		private System.Windows.Forms.MenuItem menuAbout;
		public System.Windows.Forms.ToolTip tipMain;
		/// <summary>
		/// Holds tipMain, because the ToolTip is built with this container, so Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Stays null until MDI_Load creates it, so code that runs before the form loads cannot use
		/// it.
		/// </summary>
		public Prefs UserPrefs;

		public MDI()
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
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		[STAThread]
			private static void Main() 
		{
			// If another copy is running, no new form is built and this process exits after
			// bringing that copy forward.
			Process instance = RunningInstance();
			if ( instance == null )
				Application.Run(new MDI());
			else
				HandleRunningInstance(instance);
		}

		public static void HandleRunningInstance(Process instance)
		{
			// The window is restored before SetForegroundWindow so that a minimized copy becomes
			// visible as well as active.
			ShowWindowAsync(instance.MainWindowHandle, WS_SHOWNORMAL);
			SetForegroundWindow(instance.MainWindowHandle);
		}

		public static Process RunningInstance() 
		{
			Process current = Process.GetCurrentProcess();
			// ProcessName has no path or extension, so each process with the same executable name
			// is checked for the file it runs from.
			Process[] processes = Process.GetProcessesByName(current.ProcessName);

			//Loop through the running processes in with the same name 

			foreach (Process process in processes)
			{
				//Ignore the current process 
				if (process.Id != current.Id) 
				{
					//Make sure that the process is running from the exe file. 
					if (Assembly.GetExecutingAssembly().Location.Replace("/", "\\") == process.MainModule.FileName) 
					{
						//Return the other process instance.  
						return process; 
					}
				}
			}
			//No other instance was found, return null. 
			return null; 
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MDI));
			this.statusMDI = new System.Windows.Forms.StatusBar();
			this.statusBarPanelLeftLeft = new System.Windows.Forms.StatusBarPanel();
			this.statusPanelLeft = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanelRightRight = new System.Windows.Forms.StatusBarPanel();
			this.statusPanelRight = new System.Windows.Forms.StatusBarPanel();
			this.menuMDI = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemContent = new System.Windows.Forms.MenuItem();
			this.menuAbout = new System.Windows.Forms.MenuItem();
			this.panelIcons = new System.Windows.Forms.Panel();
			this.tipMain = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelLeftLeft)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusPanelLeft)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelRightRight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusPanelRight)).BeginInit();
			this.SuspendLayout();
			// 
			// statusMDI
			// 
			this.statusMDI.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.statusMDI.Location = new System.Drawing.Point(0, 441);
			this.statusMDI.Name = "statusMDI";
			this.statusMDI.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						 this.statusBarPanelLeftLeft,
																						 this.statusPanelLeft,
																						 this.statusBarPanelRightRight,
																						 this.statusPanelRight});
			this.statusMDI.ShowPanels = true;
			this.statusMDI.Size = new System.Drawing.Size(792, 22);
			this.statusMDI.TabIndex = 1;
			this.statusMDI.Text = "statusBar1";
			// 
			// statusBarPanelLeftLeft
			// 
			this.statusBarPanelLeftLeft.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.statusBarPanelLeftLeft.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.statusBarPanelLeftLeft.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.None;
			this.statusBarPanelLeftLeft.Text = "Current status:";
			this.statusBarPanelLeftLeft.Width = 101;
			// 
			// statusPanelLeft
			// 
			this.statusPanelLeft.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusPanelLeft.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.None;
			this.statusPanelLeft.MinWidth = 200;
			this.statusPanelLeft.Width = 281;
			// 
			// statusBarPanelRightRight
			// 
			this.statusBarPanelRightRight.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.statusBarPanelRightRight.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.statusBarPanelRightRight.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.None;
			this.statusBarPanelRightRight.Text = "Last modified by:";
			this.statusBarPanelRightRight.Width = 113;
			// 
			// statusPanelRight
			// 
			this.statusPanelRight.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusPanelRight.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.None;
			this.statusPanelRight.Width = 281;
			// 
			// menuMDI
			// 
			this.menuMDI.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.menuItemFile,
																					this.menuItemHelp});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemExit});
			this.menuItemFile.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
			this.menuItemFile.Text = "File";
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 0;
			this.menuItemExit.Shortcut = System.Windows.Forms.Shortcut.CtrlQ;
			this.menuItemExit.Text = "Exit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 1;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemContent,
																						 this.menuAbout});
			this.menuItemHelp.Shortcut = System.Windows.Forms.Shortcut.CtrlH;
			this.menuItemHelp.Text = "Help";
			// 
			// menuItemContent
			// 
			this.menuItemContent.Index = 0;
			this.menuItemContent.Shortcut = System.Windows.Forms.Shortcut.F1;
			this.menuItemContent.Text = "Content...";
			// 
			// menuAbout
			// 
			this.menuAbout.Index = 1;
			this.menuAbout.Text = "About...";
			this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
			// 
			// panelIcons
			// 
			this.panelIcons.AutoScroll = true;
			this.panelIcons.BackColor = System.Drawing.Color.White;
			this.panelIcons.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelIcons.DockPadding.All = 5;
			this.panelIcons.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelIcons.Location = new System.Drawing.Point(0, 0);
			this.panelIcons.Name = "panelIcons";
			this.panelIcons.Size = new System.Drawing.Size(125, 441);
			this.panelIcons.TabIndex = 2;
			// 
			// MDI
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(792, 463);
			this.Controls.Add(this.panelIcons);
			this.Controls.Add(this.statusMDI);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = true;
			this.Menu = this.menuMDI;
			this.MinimumSize = new System.Drawing.Size(800, 490);
			this.Name = "MDI";
			this.Text = "NodeAdmin";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.MDI_Load);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelLeftLeft)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusPanelLeft)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelRightRight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusPanelRight)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			Close();
			Dispose();
		}

		private void MDI_Load(object sender, System.EventArgs e)
		{
			// About(false) serves as a non-modal splash. DoEvents after each status change lets it
			// repaint, because Load runs on the UI thread.
			About showForm = new About(false);
			showForm.TopMost = true;			
			showForm.Status.Text = "Initializing Referances...";
			showForm.Show();
			Application.DoEvents();
			System.Threading.Thread.Sleep(1000);

			showForm.Status.Text = "Loading user preferances...";
			// Created before LoadButtons, whose simulated Status click opens the first child form.
			UserPrefs = new Prefs();
			Application.DoEvents();
			System.Threading.Thread.Sleep(1000);

			showForm.Status.Text = "Initializing Application...";
			LoadButtons();
			Application.DoEvents();
			System.Threading.Thread.Sleep(1000);
			showForm.Close();
		}

		public void UpdateStatusBar(string status, string modifiedBy)
		{
			// Index 1 is the panel after the "Current status:" label and index 3 the one after
			// "Last modified by:", so the panel order set in InitializeComponent must stay as it
			// is.
			statusMDI.Panels[1].Text = status;
			statusMDI.Panels[3].Text = modifiedBy;
		}

		private void LoadButtons()
		{
			// Ends with a separator so each icon name can be appended directly, as in
			// <startup>\icons\Valid.ico.
			string basePath = System.IO.Path.Combine(Application.StartupPath, "icons") + System.IO.Path.DirectorySeparatorChar;
			
			NodeButton btnStatus = new NodeButton(new Bitmap(basePath + "Valid.ico"), 
												  "Status",
												  "cmdStatus");
			btnStatus.Click += new EventHandler(onButtonClick);

			NodeButton btnAccount = new NodeButton(new Bitmap(basePath + "Account.ico"), 
													"Account", 
													"cmdAccount");
			btnAccount.Click += new EventHandler(onButtonClick);
			
			NodeButton btnService = new NodeButton(new Bitmap(basePath + "Service.ico"), 
													"Service", 
													"cmdService");
			btnService.Click += new EventHandler(onButtonClick);
			
			NodeButton btnTransaction = new NodeButton(new Bitmap(basePath + "Transaction.ico"), 
													"Transaction",
													"cmdTransaction");
			btnTransaction.Click += new EventHandler(onButtonClick);
			
			NodeButton btnDocument = new NodeButton(new Bitmap(basePath + "Document.ico"), 
													"Document",
													"cmdDocument");
			btnDocument.Click += new EventHandler(onButtonClick);
			
			NodeButton btnLog = new NodeButton(new Bitmap(basePath + "Log.ico"), 
													"Log",
													"cmdLog");
			btnLog.Click += new EventHandler(onButtonClick);

			// The Controls index follows this order, so SetSeledtedTab(0) selects Log and
			// SetSeledtedTab(5) selects Status.
			panelIcons.Controls.AddRange(new Button[] {btnLog,btnDocument,btnTransaction,
														   btnService,btnAccount,btnStatus});
			// PerformClick runs onButtonClick, which opens the Status child and shades its button,
			// and Select moves focus to it.
			btnStatus.PerformClick();
			btnStatus.Select();
		}

		private void onButtonClick(object sender, EventArgs e)
		{
			// Set background color to White
			foreach(Control btn in panelIcons.Controls)
				btn.BackColor = Color.White;

			// Each case string matches the third NodeButton argument used for one button in
			// LoadButtons.
			switch(((Button)sender).Name)
			{
				case "cmdStatus":
					Status status = Status.GetInstance();	 
					// Any open instance from GetInstance is closed and disposed, so a click always
					// shows a freshly built form instead of reusing the old one.
					if(status != null)
					{
						status.Close();
						status.Dispose();
					}
					Status _status = new Status();
					// Setting MdiParent makes the form a child inside this container instead of a
					// separate top-level window.
					_status.MdiParent = this;
					_status.Show();
					_status.BringToFront();
					break;

				case "cmdAccount":
					Account account = Account.GetInstance();	 
					if(account != null)
					{
						account.Close();
						account.Dispose();
					}

					Account _account = new Account();
					_account.MdiParent = this; 
					_account.Show();
					_account.BringToFront();
					break;

				case "cmdService":					
					Service service = Service.GetInstance();	 
					if(service != null)
					{
						service.Close();
						service.Dispose();
					}

					Service _service = new Service();
					_service.MdiParent = this;
					_service.Show();
					_service.BringToFront();
					break;

				case "cmdTransaction":					
					Transaction transaction = Transaction.GetInstance();	 
					if(transaction != null)
					{
						transaction.Close();
						transaction.Dispose();
					}

					Transaction _transaction = new Transaction();
					_transaction.MdiParent = this;
					_transaction.Show();
					_transaction.BringToFront();
					break;

				case "cmdDocument":					
					Document document = Document.GetInstance();	 
					if(document != null)
					{
						document.Close();
						document.Dispose();
					}

					Document _document = new Document();
					_document.MdiParent = this;
					_document.Show();
					_document.BringToFront();
					break;

				case "cmdLog":					
					Log log = Log.GetInstance();	 
					if(log != null)
					{
						log.Close();
						log.Dispose();
					}

					Log _log = new Log();
					_log.MdiParent = this;
					_log.Show();
					_log.BringToFront();
					break;
			}

			// Set the color of the target back to LightGray
			if(sender != null)
				((Button)sender).BackColor = Color.LightGray;
		}

		public void SetSeledtedTab(int index)
		{
			// An index outside 0 to Count-1 does nothing. With six buttons, 6 or -1 leaves the
			// highlight unchanged.
			if(index > -1 && index < panelIcons.Controls.Count)
			{
				NodeButton selectedBtn = (NodeButton)panelIcons.Controls[index];
				if(selectedBtn != null)
				{
					// Set background color to White
					foreach(Control btn in panelIcons.Controls)
						btn.BackColor = Color.White;

					// Unlike a click, this only moves focus and shading. It does not open or
					// replace any child form.
					selectedBtn.Select();
					selectedBtn.BackColor = Color.LightGray;
				}
			}
		}

		private void menuAbout_Click(object sender, System.EventArgs e)
		{
			// About(true) is shown modally, so the main window accepts no input until it closes.
			About form = new About(true);
			form.ShowDialog();
		}
	}
}
