using System.Drawing;
using System.Windows.Forms;

namespace Fenrofen.Windows.NodeAdmin
{
	public class NodeButton : System.Windows.Forms.Button
	{
		public NodeButton(Image image, string text, string name)
		{
			this.Name = name;
			this.Dock = DockStyle.Top;
			this.FlatStyle = FlatStyle.Flat;
			// This size only holds as the height; Dock Top stretches the width to the parent.
			this.Size = new Size(111, 88);
			this.TextAlign = ContentAlignment.BottomCenter;
			this.Image = image;
			this.Text = text;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// Draw a solid white border on every side of the button
			int borderWidth = 3;
			Color borderColor = Color.White;
			ButtonBorderStyle borderStyle = ButtonBorderStyle.Solid;

			// The border follows the button's bounds, also on a partial repaint.
			ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle,
				borderColor, borderWidth, borderStyle,
				borderColor, borderWidth, borderStyle,
				borderColor, borderWidth, borderStyle,
				borderColor, borderWidth, borderStyle);
		}
	}
}
