/*
 * Shows a window listing queued PublishQueueItems and runs them strictly one after another.
 * AddQueueItem appends an item and starts it if nothing is running. Each item's Stopped event
 * updates its row, raises StoppedQueueItem and starts the next pending item. RequestExit fires
 * when the count of unfinished items reaches zero while RaiseRequestExitOnZeroCount is set.
 */
namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	using System;
	using System.Collections;
	using System.Windows.Forms;

	/// <summary>
	/// The publish queue window: runs queued items one at a time, in order, and lists them with their state.
	/// </summary>
	public class PublishQueue : System.Windows.Forms.Form, IPublishQueue
	{
		public delegate void QueueEventHandler(object sender, QueueEventArgs e);

		public class QueueEventArgs : EventArgs
		{
			private PublishQueueItem item;

			public QueueEventArgs(PublishQueueItem item)
			{
				this.item = item;
			}

			public PublishQueueItem Item { get { return item; } }
		}

		public event EventHandler RequestExit;
		public event QueueEventHandler StartingQueueItem;
		public event QueueEventHandler StoppedQueueItem;

		private System.Windows.Forms.ListView lvwItems;
		private System.Windows.Forms.ColumnHeader colItem;
		private System.Windows.Forms.ColumnHeader colState;
		private System.Windows.Forms.Label lblActivity;
		private System.Windows.Forms.ProgressBar prgProgress;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Items waiting to run, oldest first; the running item is taken out of this list and held
		/// in current.
		/// </summary>
		private ArrayList pending = new ArrayList();
		/// <summary>
		/// Maps each item to its list row until the item stops.
		/// </summary>
		private Hashtable rows = new Hashtable();
		private PublishQueueItem current;
		/// <summary>
		/// Counts items added but not yet stopped, including the running one, so it reaches zero
		/// only after the last Stopped.
		/// </summary>
		private int unfinished;
		private bool raiseRequestExit;
		private System.Threading.SynchronizationContext context;

		public PublishQueue()
		{
			InitializeComponent();
			// Passed to every item's Start so that Stopped comes back on this window's thread.
			context = System.Threading.SynchronizationContext.Current;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lvwItems = new System.Windows.Forms.ListView();
			this.colItem = new System.Windows.Forms.ColumnHeader();
			this.colState = new System.Windows.Forms.ColumnHeader();
			this.lblActivity = new System.Windows.Forms.Label();
			this.prgProgress = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// lvwItems
			// 
			this.lvwItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lvwItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.colItem,
																						this.colState});
			this.lvwItems.FullRowSelect = true;
			this.lvwItems.Location = new System.Drawing.Point(8, 8);
			this.lvwItems.Name = "lvwItems";
			this.lvwItems.Size = new System.Drawing.Size(440, 184);
			this.lvwItems.TabIndex = 0;
			this.lvwItems.View = System.Windows.Forms.View.Details;
			// 
			// colItem
			// 
			this.colItem.Text = "Item";
			this.colItem.Width = 320;
			// 
			// colState
			// 
			this.colState.Text = "State";
			this.colState.Width = 100;
			// 
			// lblActivity
			// 
			this.lblActivity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblActivity.Location = new System.Drawing.Point(8, 200);
			this.lblActivity.Name = "lblActivity";
			this.lblActivity.Size = new System.Drawing.Size(440, 16);
			this.lblActivity.TabIndex = 1;
			// 
			// prgProgress
			// 
			this.prgProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.prgProgress.Location = new System.Drawing.Point(8, 220);
			this.prgProgress.Name = "prgProgress";
			this.prgProgress.Size = new System.Drawing.Size(440, 16);
			this.prgProgress.TabIndex = 2;
			// 
			// PublishQueue
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 246);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.prgProgress,
																		  this.lblActivity,
																		  this.lvwItems});
			this.Name = "PublishQueue";
			this.ShowInTaskbar = true;
			this.Text = "Publish Queue";
			this.ResumeLayout(false);

		}
		#endregion

		public string ActivityText
		{
			set { lblActivity.Text = value; }
		}

		public short Progress
		{
			// Clamps to 0..100, so 150 shows as 100 and -5 shows as 0.
			set { prgProgress.Value = Math.Max((short)0, Math.Min((short)100, value)); }
		}

		public int UnfinishedCount
		{
			get { return unfinished; }
		}

		/// <summary>
		/// Once set, RequestExit is raised whenever nothing is left to run (at once if the queue is empty).
		/// </summary>
		public bool RaiseRequestExitOnZeroCount
		{
			get { return raiseRequestExit; }
			set
			{
				raiseRequestExit = value;
				CheckExit();
			}
		}

		public void AddQueueItem(PublishQueueItem item)
		{
			ListViewItem row = new ListViewItem(new string[] { item.Text, "Waiting" });
			lvwItems.Items.Add(row);
			rows[item] = row;
			item.Stopped += new EventHandler(Item_Stopped);
			pending.Add(item);
			unfinished++;
			// Starts work only when idle; otherwise Item_Stopped picks this item up later.
			if (current == null)
				RunNext();
		}

		private void RunNext()
		{
			if (pending.Count == 0)
			{
				current = null;
				CheckExit();
				return;
			}
			current = (PublishQueueItem)pending[0];
			pending.RemoveAt(0);
			((ListViewItem)rows[current]).SubItems[1].Text = "Running";
			if (StartingQueueItem != null)
				StartingQueueItem(this, new QueueEventArgs(current));
			current.Start(context);
		}

		private void Item_Stopped(object sender, EventArgs e)
		{
			PublishQueueItem item = (PublishQueueItem)sender;
			// Unsubscribing with a new delegate works because delegates compare equal by target
			// and method.
			item.Stopped -= new EventHandler(Item_Stopped);
			((ListViewItem)rows[item]).SubItems[1].Text = item.Error == null ? "Done" : "Failed: " + item.Error.Message;
			rows.Remove(item);
			if (StoppedQueueItem != null)
				StoppedQueueItem(this, new QueueEventArgs(item));
			// Decremented before RunNext so that, after the last item, RunNext's CheckExit sees
			// zero and can raise RequestExit.
			unfinished--;
			RunNext();
		}

		private void CheckExit()
		{
			if (raiseRequestExit && unfinished == 0 && RequestExit != null)
				RequestExit(this, EventArgs.Empty);
		}
	}
}
