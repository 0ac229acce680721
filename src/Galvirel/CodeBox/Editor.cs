/*
 * A code editor made of a borderless RichTextBox docked beside a 40-pixel panel that draws line
 * numbers. The wrapper properties forward to the inner box. Each text change or vertical scroll
 * invalidates the panel, and its Paint handler then draws numbers for the lines currently in view.
 * Focus given to the control is passed on to the text box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Galvirel.CodeBox
{
	/// <summary>
	/// Code text area with a line-number gutter; the inner box's TextChanged, MouseUp and KeyDown are raised as the control's own.
	/// </summary>
	public class Editor : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel pnlLines;
		private System.Windows.Forms.RichTextBox txtCode;
		private System.ComponentModel.Container components = null;

		public Editor()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.pnlLines = new System.Windows.Forms.Panel();
			this.txtCode = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// pnlLines
			// 
			this.pnlLines.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlLines.Location = new System.Drawing.Point(0, 0);
			this.pnlLines.Name = "pnlLines";
			this.pnlLines.Size = new System.Drawing.Size(40, 150);
			this.pnlLines.TabIndex = 1;
			this.pnlLines.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlLines_Paint);
			// 
			// txtCode
			// 
			this.txtCode.AcceptsTab = true;
			this.txtCode.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtCode.DetectUrls = false;
			this.txtCode.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtCode.Location = new System.Drawing.Point(40, 0);
			this.txtCode.Name = "txtCode";
			this.txtCode.Size = new System.Drawing.Size(110, 150);
			this.txtCode.TabIndex = 0;
			this.txtCode.Text = "";
			this.txtCode.WordWrap = false;
			this.txtCode.TextChanged += new System.EventHandler(this.txtCode_TextChanged);
			this.txtCode.VScroll += new System.EventHandler(this.txtCode_VScroll);
			this.txtCode.MouseUp += new System.Windows.Forms.MouseEventHandler(this.txtCode_MouseUp);
			this.txtCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCode_KeyDown);
			// 
			// Editor
			// 
			this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.Controls.Add(this.txtCode);
			this.Controls.Add(this.pnlLines);
			this.Name = "Editor";
			this.Size = new System.Drawing.Size(150, 150);
			this.ResumeLayout(false);

		}
		#endregion

		public override string Text
		{
			get
			{
				return txtCode.Text;
			}
			set
			{
				txtCode.Text = value;
			}
		}

		public int TextLength
		{
			get
			{
				return txtCode.TextLength;
			}
		}

		public bool ReadOnly
		{
			get
			{
				return txtCode.ReadOnly;
			}
			set
			{
				txtCode.ReadOnly = value;
			}
		}

		public string SelectedText
		{
			get
			{
				return txtCode.SelectedText;
			}
			set
			{
				txtCode.SelectedText = value;
			}
		}

		public int SelectionStart
		{
			get
			{
				return txtCode.SelectionStart;
			}
			set
			{
				txtCode.SelectionStart = value;
			}
		}

		public int SelectionLength
		{
			get
			{
				return txtCode.SelectionLength;
			}
			set
			{
				txtCode.SelectionLength = value;
			}
		}

		public Color SelectionColor
		{
			set
			{
				// An empty Color resets the selection to the box's own foreground color.
				txtCode.SelectionColor = value.IsEmpty ? txtCode.ForeColor : value;
			}
		}

		public string[] Lines
		{
			set
			{
				txtCode.Lines = value;
			}
		}

		public Color EditorBackColor
		{
			set
			{
				txtCode.BackColor = value;
			}
		}

		public Color LineNumberBackColor
		{
			set
			{
				pnlLines.BackColor = value;
			}
		}

		public Color LineNumberForeColor
		{
			set
			{
				pnlLines.ForeColor = value;
				// Forces the numbers to be redrawn in the new color.
				pnlLines.Invalidate();
			}
		}

		public bool ShowLineNumbers
		{
			set
			{
				pnlLines.Visible = value;
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			txtCode.Focus();
		}

		private void pnlLines_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The top visible line is found from the character at point (1,1) of the box.
			int i = txtCode.GetLineFromCharIndex(txtCode.GetCharIndexFromPosition(new Point(1, 1)));
			using (Brush b = new SolidBrush(pnlLines.ForeColor))
			{
				// GetFirstCharIndexFromLine returns -1 past the last line, which ends the loop;
				// lines below the gutter's height stop it early.
				for (int c = txtCode.GetFirstCharIndexFromLine(i); c >= 0; c = txtCode.GetFirstCharIndexFromLine(++i))
				{
					int y = txtCode.GetPositionFromCharIndex(c).Y;
					if (y > pnlLines.Height)
						break;
					string s = (i + 1).ToString();
					// Right-aligns each number 2 pixels from the gutter's right edge, level with
					// its line; in the 40-pixel gutter, a number 20 pixels wide starts at x 18.
					e.Graphics.DrawString(s, Font, b, pnlLines.Width - 2 - e.Graphics.MeasureString(s, Font).Width, y);
				}
			}
		}

		private void txtCode_TextChanged(object sender, System.EventArgs e)
		{
			pnlLines.Invalidate();
			// Raises the control's own TextChanged so subscribers see the inner box's edits.
			OnTextChanged(e);
		}

		private void txtCode_VScroll(object sender, System.EventArgs e)
		{
			pnlLines.Invalidate();
		}

		private void txtCode_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Coordinates are shifted by the box's offset so handlers get positions relative to
			// this control rather than the inner box.
			OnMouseUp(new MouseEventArgs(e.Button, e.Clicks, e.X + txtCode.Left, e.Y + txtCode.Top, e.Delta));
		}

		private void txtCode_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			OnKeyDown(e);
		}
	}
}
