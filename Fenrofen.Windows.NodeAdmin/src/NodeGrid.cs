using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Fenrofen.Windows.NodeAdmin
{
	public class NodeGrid : DataGrid
	{
		private DataGridTableStyle gridStyleDefault;
		private int CAPTIONHEIGHT = 21;		// The height of the caption
		private int BORDERWIDTH = 2;

		public NodeGrid()
		{
			TableStyles.Clear();
			gridStyleDefault = new DataGridTableStyle();

			this.gridStyleDefault.AlternatingBackColor = Color.WhiteSmoke;
			this.gridStyleDefault.DataGrid = this;
			this.gridStyleDefault.HeaderBackColor = Color.Black;
			this.gridStyleDefault.HeaderForeColor = Color.White;
			this.gridStyleDefault.MappingName = "";
			this.gridStyleDefault.ReadOnly = true;
			this.gridStyleDefault.RowHeadersVisible = false;
			this.gridStyleDefault.SelectionBackColor = Color.Brown;

			this.AllowNavigation = false;
			this.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.BackColor = System.Drawing.Color.Gainsboro;
			this.BackgroundColor = System.Drawing.Color.DarkGray;
			this.CaptionBackColor = System.Drawing.Color.Olive;
			this.CaptionFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.CaptionForeColor = System.Drawing.Color.Black;
			this.CausesValidation = false;
			this.DataMember = "";
			this.FlatMode = true;
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ForeColor = System.Drawing.Color.Black;	
			this.GridLineColor = System.Drawing.Color.Silver;
			this.HeaderBackColor = System.Drawing.Color.Black;
			this.HeaderFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.HeaderForeColor = System.Drawing.Color.White;
			this.LinkColor = System.Drawing.Color.DarkSlateBlue;
			this.ParentRowsBackColor = System.Drawing.Color.LightGray;
			this.ParentRowsForeColor = System.Drawing.Color.Black;
			this.ParentRowsVisible = false;
			this.PreferredColumnWidth = 100;
			this.ReadOnly = true;
			this.RowHeadersVisible = false;
			this.SelectionBackColor = System.Drawing.Color.Firebrick;
			this.SelectionForeColor = System.Drawing.Color.White;
			this.TabIndex = 1;
			this.VertScrollBar.Visible = true;
			this.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {gridStyleDefault});

			// Kludgy, but it works for DataGrid refresh problem
			// Make sure DataGrid repaints each time the scrollbar is displayed. 
			// Otherwise you get graphics refresh problems in the grid when the scrollbar comes on.
			this.VertScrollBar.VisibleChanged+=new System.EventHandler(ShowScrollBars);
		}

		// This eliminates a bug appearing when the grid's contents are too small to require the vertical scrollbar
		// DataGrid's rendering of the scrollbar and its resulting scrolling is somewhat buggy
		// Kludgy, but it works.
		private void ShowScrollBars(object sender, System.EventArgs e)
		{
			// Runs only when the bar has just been hidden, and forces it back into view so the
			// grid keeps a steady layout.
			if (!this.VertScrollBar.Visible)
			{
			
				int width = this.VertScrollBar.Width;
				// Places the bar inside the right border and just below the caption, filling the
				// height down to the bottom border.
				this.VertScrollBar.Location = new Point(ClientRectangle.Width -width - BORDERWIDTH, CAPTIONHEIGHT);
				this.VertScrollBar.Size = new Size(width, ClientRectangle.Height - CAPTIONHEIGHT - BORDERWIDTH);
				this.VertScrollBar.Show();
			}
		}

		/// Automatically selects the row that was right clicked before the popup menu appears
		internal void DefaultMouseUp(object sender, MouseEventArgs e)
		{
			Point clickedPoint = new Point(e.X, e.Y);

			System.Windows.Forms.DataGrid.HitTestInfo hitPoint = this.HitTest(clickedPoint);

			if (hitPoint.Type == System.Windows.Forms.DataGrid.HitTestType.Cell)
			{
				// Moves the current cell first so the selection and the keyboard focus land on the
				// same row.
				this.CurrentCell = new DataGridCell(hitPoint.Row, hitPoint.Column);
				this.Select(hitPoint.Row);
			}
		}

		public void ReformatGrid(string mappingName, DataGridColumnStyle[] styles, int indexColumnToScale) 
		{
			int styleCount;
			DataGridTableStyle dataGridTableStyle;
			int availablewidth;
			int nonScalingSpace;

			this.gridStyleDefault.GridColumnStyles.Clear();
			this.gridStyleDefault.DataGrid = this;
		
			this.gridStyleDefault.GridColumnStyles.AddRange(styles);
		
			styleCount = styles.Length;
		
			// The scrollbar width is always subtracted, even when it is hidden, plus 4 pixels for
			// the borders. For example, a 500 pixel client with a 17 pixel scrollbar leaves 479.
			availablewidth = this.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 4;
			dataGridTableStyle = this.TableStyles[0];

			nonScalingSpace = 0;
			// Sums the widths of every column except the one to scale. indexColumnToScale must lie
			// within styles, or the index throws.
			for (int i=0;i<styleCount;i++)
			{
				if (i != indexColumnToScale)
				{
					nonScalingSpace += dataGridTableStyle.GridColumnStyles[i].Width;
				}
			}

			// Check that we need to scale a column
			if (nonScalingSpace < availablewidth)
			{
				// Rescale by giving all available space to the input columns
				dataGridTableStyle.GridColumnStyles[indexColumnToScale].Width = availablewidth - nonScalingSpace;
			}


			this.gridStyleDefault.MappingName = mappingName;
			// Clearing and re-adding the table style makes the grid apply the new mapping name and
			// column widths.
			this.TableStyles.Clear();
			this.TableStyles.Add(gridStyleDefault);
			// Mono's DataGrid starts an edit when it gets the focus if its list takes new rows, and
			// throws when there are no rows yet; this grid is read-only, so its list takes none.
			// This comes after the table style, or the edit box of the default layout stays.
			if (this.DataSource is System.Data.DataTable)
				((System.Data.DataTable)this.DataSource).DefaultView.AllowNew = false;
			this.gridStyleDefault.DataGrid.Refresh();
		}
	}
}
