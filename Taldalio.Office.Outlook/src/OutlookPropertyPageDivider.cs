/*
 * Paints a divider label: its text, then a two-pixel etched rule (dark line, light line below)
 * from just past the text to the right edge, at the text's mid-height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Taldalio.Office.Outlook
{
	/// <summary>
	/// A divider, used for Property pages
	/// </summary>
	public class OutlookPropertyPageDivider : Label
	{
		static Pen[] _lines = new Pen[] {
							new Pen(SystemColors.ControlDark),
							new Pen(SystemColors.ControlLightLight)	};

		public OutlookPropertyPageDivider()
		{
			this.AutoSize = false;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			// Forces a repaint so the rule's length follows the new width.
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
            base.OnPaint(e);
			//Draw text
			SizeF size = e.Graphics.MeasureString(this.Text, this.Font);
			Padding padding = this.Padding;
			// For example, text 40 wide with left padding 3 starts the rule at 48, leaving a
			// 5-pixel gap.
			float left = size.Width+this.Padding.Left+5;
			float top = size.Height/2+padding.Top;
			int width = this.Width-(int)left;
			for(int i = 0; i < _lines.Length; i++)
			{
				e.Graphics.DrawLine(_lines[i], left, top+i, left+width, top+i);
			}
		}
	}
}
