using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELMEVEX.UI.Desktop.Screens;
using ELMEVEX.UI.Forms;

namespace ELMEVEX.UI.Forms.Screens
{
	/// <summary>
	/// A wait form that is shown on a parent window
	/// </summary>
	public partial class WaitScreen : Form, IWaitScreen
    {
		/// <summary>
		/// Answering WM_MOUSEACTIVATE with MA_NOACTIVATE keeps clicks on the overlay from
		/// activating it.
		/// </summary>
		private const int WM_MOUSEACTIVATE = 0x21;
		private const int MA_NOACTIVATE = 3;

		private Timer m_timer;
		private List<Control> m_parentChain=new List<Control>();

		/// <summary>
		/// Initializes a <see cref="WaitScreen"/> instance
		/// </summary>
		public WaitScreen()
        {
            this.InitializeComponent();
			this.PB_Image.Image = ELMEVEX.UI.Resources.Icons.loading_64x64;
			// Kept invisible until the timer in Show fades it in.
			this.Opacity = 0;
        }

		/// <summary>
		/// Gets or sets the target window or dialog
		/// </summary>
		public object Target { get; set; }

		/// <summary>
		/// Gets the target dialog
		/// </summary>
		public Form TargetForm
		{
			get { return (this.Target as Control)?.FindForm(); }
		}

		/// <summary>
		/// Gets the show window without being activated.
		/// </summary>
		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		/// <summary>
		/// Shows the form
		/// </summary>
		void IWaitScreen.Show()
		{
			// Ticks 0 and 1 only wait, about 200 ms. Tick 2 shows the form, and later ticks add
			// 0.1 opacity until it is full. A disposed overlay or target stops the timer.
			int ticks = 0;
			this.m_timer = new Timer();
			this.m_timer.Interval = 100;
			this.m_timer.Tick += (object sender, EventArgs args) =>
			{
				bool closeTimer = false;
				if(ticks >= 2)
				{
					if(this.IsDisposed || (this.Target is Control && ((Control)this.Target).IsDisposed))
						closeTimer = true;
					else if(ticks == 2)
					{
						// Advanced before showing, as a modal show keeps ticking inside its loop.
						ticks++;
						if(this.Target is Control)
							this.Show((Control)this.Target);
						else
							this.ShowDialog();
					}
					else
					{
						if(Opacity < 1)
							this.Opacity += 0.1;
						else
							closeTimer = true;
					}
				}

				if(closeTimer)
				{
					// The field is nulled so Dispose does not dispose the timer again.
					this.m_timer.Enabled = false;
					this.m_timer.Dispose();
					this.m_timer = null;
				}

				ticks++;
			};
			this.m_timer.Enabled = true;
		}

		/// <summary>
		/// Closes the form
		/// </summary>
		void IWaitScreen.Close()
		{
			this.Close();
		}

		/// <summary>
		/// Handles the OnHandleCreated event.
		/// </summary>
		/// <param name="e">EventArgs object that stores data associated with the event.</param>
		protected override void OnHandleCreated(EventArgs e)
		{ 
            base.OnHandleCreated(e);

			// Target must be set before the handle is created; the chain and position are taken
			// from it here.
			this.BuildChain();
			this.UpdateSizeAndPosition();

			var ctrl = this.Target as Control;
			if(ctrl != null)
			{
				ctrl.HandleDestroyed += this.Target_HandleDestroyed;
				ctrl.Disposed += this.Target_Disposed;
			}
		}

		/// <summary>
		/// Handles the OnHandleDestroyed event.
		/// </summary>
		/// <param name="e">EventArgs object that stores data associated with the event.</param>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			// Detaches the parent chain and target handlers so they no longer point at this
			// overlay.
			this.RemoveChain();

			var ctrl = this.Target as Control;
			if(ctrl != null)
			{
				ctrl.HandleDestroyed -= this.Target_HandleDestroyed;
				ctrl.Disposed -= this.Target_Disposed;
			}
		}

		/// <summary>
		/// Handles the OnDispose event.
		/// </summary>
		/// <param name="disposing">True if object being disposed</param>
		protected override void Dispose(bool disposing)
		{
			if(m_timer != null)
				m_timer.Dispose();

			if(disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Handles window messages
		/// </summary>
		/// <param name="m">Window Message</param>
		protected override void WndProc(ref Message m)
		{
			if(m.Msg == WM_MOUSEACTIVATE)
				m.Result = new IntPtr(MA_NOACTIVATE);
			else
				base.WndProc(ref m);
		}

        private void UpdateSizeAndPosition()
        {
			var ctrl = this.Target as Control;
			if(ctrl != null)
			{
				this.Size = ctrl.Size;
				// Placed over the target at the screen position of its client origin.
				this.Location = ctrl.PointToScreen(Point.Empty);
			}
		}

        private void BuildChain()
        {
            this.RemoveChain();
			// The target and all its ancestors. Only the target's size matters, but a move of any
			// ancestor shifts its screen position.
			this.m_parentChain.AddRange(CollectionHelper.GetRecursive(this.Target as Control, x => x.Parent));
            
            foreach(var parent in m_parentChain)
            {
                if(parent == this.Target)
                    parent.SizeChanged += this.Parent_SizeOrLocationChanged;

                parent.LocationChanged += this.Parent_SizeOrLocationChanged;
                parent.ParentChanged += this.Parent_ParentChanged;
            }
        }

		private void RemoveChain()
        {
            foreach(var parent in m_parentChain)
            {
                if(parent == this.Target)
                    parent.SizeChanged -= this.Parent_SizeOrLocationChanged;

                parent.LocationChanged -= this.Parent_SizeOrLocationChanged;
                parent.ParentChanged -= this.Parent_ParentChanged;
            }
			this.m_parentChain.Clear();
		}

		private void Parent_ParentChanged(object sender, EventArgs e)
		{
			// The ancestor list has changed, so it is rebuilt and the overlay moved.
			this.BuildChain();
			UpdateSizeAndPosition();
		}

		private void Parent_SizeOrLocationChanged(object sender, EventArgs e)
		{
			this.UpdateSizeAndPosition();
		}

		private void Target_Disposed(object sender, EventArgs e)
		{
			// The overlay is disposed with its target, whether the target is disposed or only
			// loses its handle.
			this.Dispose();
		}

		private void Target_HandleDestroyed(object sender, EventArgs e)
		{
			this.Dispose();
		}
	}
}
