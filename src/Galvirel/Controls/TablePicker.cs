/*
 * A borderless, topmost pop-up that tracks the pointer over an 8 by 6 grid, highlighting cells
 * from the top-left corner to the hovered one and captioning the size below the grid. Each pick
 * ends through EndPick. EndPick records whether the pick was cancelled and hides the form, but it
 * leaves the counts as they were.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Galvirel.Controls
{
	/// <summary>
	/// Pop-up rows x columns grid. It hides itself on a cell click (Cancel false), or on Esc, the mouse leaving or losing focus (Cancel true).
	/// </summary>
	public class TablePicker : System.Windows.Forms.Form
	{
		private const int CellSize = 18;
		private const int GridColumns = 8;
		private const int GridRows = 6;
		private int cols = 0;
		private int rows = 0;
		/// <summary>
		/// Starts true, so a picker hidden by anything but a cell release reads as cancelled.
		/// </summary>
		private bool bCancel = true;
		private System.ComponentModel.Container components = null;

		public TablePicker()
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

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			// 
			// TablePicker
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(GridColumns * CellSize + 5, GridRows * CellSize + 24);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.Name = "TablePicker";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.TopMost = true;
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.TablePicker_Paint);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TablePicker_MouseMove);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TablePicker_MouseUp);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TablePicker_KeyDown);
			this.MouseLeave += new System.EventHandler(this.TablePicker_Deactivate);
			this.Deactivate += new System.EventHandler(this.TablePicker_Deactivate);

		}
		#endregion

		/// <summary>
		/// True unless the user picked a size.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return bCancel;
			}
		}

		public int SelectedColumns
		{
			get
			{
				return cols;
			}
		}

		public int SelectedRows
		{
			get
			{
				return rows;
			}
		}

		private void EndPick(bool cancel)
		{
			bCancel = cancel;
			Hide();
		}

		private void TablePicker_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.DrawRectangle(SystemPens.ControlDark, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
			for (int r = 0; r < GridRows; r++)
			{
				for (int c = 0; c < GridColumns; c++)
				{
					Rectangle cell = new Rectangle(3 + c * CellSize, 3 + r * CellSize, CellSize - 2, CellSize - 2);
					g.FillRectangle(c < cols && r < rows ? SystemBrushes.Highlight : SystemBrushes.Window, cell);
					g.DrawRectangle(SystemPens.ControlDark, cell);
				}
			}
			string s = cols > 0 ? cols + " x " + rows + " Table" : "Cancel";
			g.DrawString(s, Font, SystemBrushes.WindowText, 3, GridRows * CellSize + 5);
		}

		private void TablePicker_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Example: X = 40 gives (40-3)/18+1 = 3 columns. Integer division truncates toward
			// zero, so X = 1 would also give 1; the X < 3 test turns the inset into no selection,
			// as it does points right of or below the grid.
			int c = (e.X - 3) / CellSize + 1;
			int r = (e.Y - 3) / CellSize + 1;
			if (e.X < 3 || e.Y < 3 || c > GridColumns || r > GridRows)
			{
				c = 0;
				r = 0;
			}
			if (c != cols || r != rows)
			{
				cols = c;
				rows = r;
				Invalidate();
			}
		}

		private void TablePicker_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			TablePicker_MouseMove(sender, e);
			// Re-reads the release point first, so a release outside the grid gives zero columns
			// and counts as a cancel.
			EndPick(cols == 0);
		}

		private void TablePicker_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				EndPick(true);
		}

		/// <summary>
		/// Also handles MouseLeave. The Visible test stops a leave or deactivation that comes after
		/// the form is hidden from turning a finished pick into a cancel.
		/// </summary>
		private void TablePicker_Deactivate(object sender, System.EventArgs e)
		{
			if (Visible)
				EndPick(true);
		}
	}
}
