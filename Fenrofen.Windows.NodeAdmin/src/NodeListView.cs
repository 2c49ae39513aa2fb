using System.ComponentModel;
using System.Windows.Forms;

namespace Fenrofen.Windows.NodeAdmin
{
	public class NodeListView  : System.Windows.Forms.ListView
	{
		private const int WM_PAINT = 0x000F;

		private System.ComponentModel.Container components = null;
		private int m_sizedWidth = -1;

		#region Construction/Destruction

		public NodeListView(System.ComponentModel.IContainer container)
		{
			// The container disposes this control along with itself.
			container.Add(this);

			InitializeComponent();
		}

		public NodeListView()
		{
			InitializeComponent();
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
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		#region Overrides
		
		protected override void WndProc(ref Message message)
		{
			switch (message.Msg)
			{
				case WM_PAINT :
					if (this.View == View.Details)
					{
						// Resize the last column to fill the entire space
						// This is a nice behavior to have in a details view

						int nColumns = this.Columns.Count;

						// A width of -2 sizes the column to fill the remaining width of the
						// view. It is set again when the view's width changes, so it keeps up
						// with resizing; setting it repaints the view.
						if (nColumns > 0 && this.ClientSize.Width != m_sizedWidth)
						{
							m_sizedWidth = this.ClientSize.Width;
							this.Columns[nColumns-1].Width = -2;	// Header width
						}
					}
					break;
				default :
					break;
			}		

			base.WndProc (ref message);
		}
		#endregion
	}
}
