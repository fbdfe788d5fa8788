using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Taldalio.Office.Outlook
{
	/// <summary>
	/// Themed panel that fills a property page so its background matches a tab page.
	/// </summary>
	public class OutlookPropertyPagePanel : Panel
	{
		public OutlookPropertyPagePanel() : base()
		{
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			// The tab background is drawn only where visual styles can draw it (not under Mono,
			// where the VisualStyleRenderer constructor would throw); otherwise the plain
			// background stays.
			if (VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElement.Tab.Body.Normal))
			{
				VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.Tab.Body.Normal);
				renderer.DrawBackground(e.Graphics, this.ClientRectangle);
			}
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded (e);

			// Only direct children added to this panel become transparent, so the tab background
			// shows through them.
			if(e.Control is Label || e.Control is PictureBox || e.Control is CheckBox)
			{
				e.Control.BackColor = System.Drawing.Color.Transparent;
			}
		}
	}

}
