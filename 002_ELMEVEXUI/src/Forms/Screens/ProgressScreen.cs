using System;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.UI.Desktop;
using System.Threading;
using ELMEVEX.UI.Forms.Design;
using ELMEVEX.Threading;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Widgets;
using ELMEVEX.UI.Desktop.Screens;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows.Threading;
using ELMEVEX.UI.Resources;
using ELMEVEX.Collections.ObjectModel;

namespace ELMEVEX.UI.Forms.Screens
{
	/// <summary>
	/// Progress screen for more control with backgroud process execution
	/// </summary>
	public partial class ProgressScreen : ProgressScreenBase, IExecutionPlanProgressScreen
    {
		/// <summary>
		/// Default constructor
		/// </summary>
        public ProgressScreen()
        {
            this.InitializeComponent();
        }

		/// <summary>
		/// Gets or sets a boolean value that indicates whether the operation is cancellable
		/// </summary>
		public override bool AllowCancel
		{
			get { return base.AllowCancel; }
			set
			{
				base.AllowCancel = value;
				// Before the handle exists, OnLoad applies the visibility.
				if(this.IsHandleCreated)
					this.B_Cancel.Visible = value;
			}
		}

		/// <summary>
		/// Handles the OnLoad event.
		/// </summary>
		/// <param name="e">EventArgs object that stores data associated with the event.</param>
		protected override void OnLoad(EventArgs e)
		{
			var c = this.ProgressControl;
			if(c != null)
			{
				c.Dock = DockStyle.Fill;
				// The control comes from OnHandleCreated, which runs before OnLoad; it goes in row
				// 2 across both columns.
				this.tableLayoutPanel1.Controls.Add(c, 0, 2);
				this.tableLayoutPanel1.SetColumnSpan(c, 2);
			}

			this.B_Cancel.Visible = this.AllowCancel;

			base.OnLoad(e);
		}

		/// <summary>
		/// Sets the step title
		/// </summary>
		/// <param name="title">New title text</param>
		protected override void SetStepTitle(string title)
		{
			this.L_StepTitle.Text = title;
		}

		/// <summary>
		/// Sets the step state
		/// </summary>
		/// <param name="state">State text</param>
		protected override void SetStepState(string state)
		{
			this.L_StepState.Text = state;
		}

		private void B_Cancel_Click(object sender, EventArgs e)
        {
			// Disabled so repeated clicks do not cancel again.
			this.B_Cancel.Enabled = false;
            this.Cancel();
        }
    }

	/// <summary>
	/// Advanced progress screen
	/// </summary>
	public class ProgressScreenBase : Form
	{
		/// <summary>
		/// Created in OnLoad, and only when a Plan is set.
		/// </summary>
		private CancellationTokenSource m_backgroudTaskToken;

		private int m_lastMainProgress;
		private ExecutionStep m_currentStep;
		private int m_currentStepJump;

		/// <summary>
		/// Gets or sets the execution plan
		/// </summary>
		public ExecutionPlan Plan { get; set; }

		/// <summary>
		/// Gets or sets a boolean value that indicates whether the operation is cancellable
		/// </summary>
		public virtual bool AllowCancel { get; set; }

		/// <summary>
		/// Gets or sets the progress bar control
		/// </summary>
		protected Control ProgressControl { get; private set; }

		/// <summary>
		/// Sets the current progress
		/// </summary>
		/// <param name="progress">Progress percentage</param>
		protected virtual void SetProgress(double progress)
		{
			var pbc = this.ProgressControl as IProgressBarControl;
			if(pbc != null)
				pbc.Position = DataHelper.ValueToRange((int)(progress * 10000), 0, 10000);
		}

		/// <summary>
		/// Sets the step title
		/// </summary>
		/// <param name="title">New title text</param>
		protected virtual void SetStepTitle(string title)
		{ }

		/// <summary>
		/// Sets the step state
		/// </summary>
		/// <param name="state">State text</param>
		protected virtual void SetStepState(string state)
		{ }

		/// <summary>
		/// Shows the window as a modal dialog
		/// </summary>
		/// <returns>The execution result</returns>
		public new bool ShowDialog()
		{
			base.ShowDialog();
			// True with no plan or a completed plan; a cancelled or failed plan gives false.
			return this.Plan == null || this.Plan.Status == ExecutionStatus.Success;
		}

		/// <summary>
		/// Cancels the process
		/// </summary>
		protected void Cancel()
        {
            m_backgroudTaskToken.Cancel();
        }

		#region Override and Event Handlers
		/// <summary>
		/// Handles the OnHandleCreated event.
		/// </summary>
		/// <param name="e">EventArgs object that stores data associated with the event.</param>
		protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Starts invisible; StartFadeIn in OnLoad brings it up.
            this.Opacity = 0;

			if(this.Plan != null && this.Plan.CanTrackProgress)
			{
				var con =ControlDataTemplate.CreateProgressBarControl();
				con.Maximum = 10000;
				this.ProgressControl = (Control)con;
			}
			else
			{
				this.ProgressControl = (Control)ControlDataTemplate.CreateMarqueeProgressBarControl();
			}
        }

		/// <summary>
		/// Handles the OnLoad event.
		/// </summary>
		/// <param name="e">EventArgs object that stores data associated with the event.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			this.StartFadeIn();
			if(this.Plan != null)
			{
				this.Plan.Completed += this.Plan_Completed;
				this.Plan.ProgressChanged += this.Plan_ProgressChanged;

				m_backgroudTaskToken = new CancellationTokenSource();
				// Captured on the UI thread so the plan can marshal back to it. The token is
				// passed to StartNew, which skips the task if it is cancelled before starting, and
				// to Execute.
				var uiDispatcher = Dispatcher.CurrentDispatcher;
				Task.Factory.StartNew(() =>
				{
					this.Plan.Execute(uiDispatcher, m_backgroudTaskToken.Token);
				}, m_backgroudTaskToken.Token);
			}
		}

		private void Plan_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			var step = e.UserState as ExecutionStep;
			if(step != null)
			{
				// Each reported step is subscribed here and unsubscribed in Step_Completed.
				step.ProgressChanged += this.Step_ProgressChanged;
				step.Completed += this.Step_Completed;
			}
			
			var title = step?.Title ?? e.UserState?.ToString();

			m_lastMainProgress = e.ProgressPercentage;
			m_currentStep = step;
			// Integer share of the bar per step: 4 steps give 25, 3 steps give 33.
			m_currentStepJump = 100 / this.Plan.Steps.Count;

			this.BeginInvoke(new Action(() =>
			{
				this.SetStepTitle(title);
				this.SetStepState(string.Empty);
				// A plan percentage of 50 becomes 0.5, which is 5000 on the bar.
				this.SetProgress(e.ProgressPercentage * 100.0 / 10000.0);
			}));
		}

		private void Step_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if(sender != m_currentStep)
				return;

			this.BeginInvoke(new Action(() =>
			{
				// Checked again on the UI thread because the step may have changed after the post.
				if(sender != m_currentStep)
					return;
				
				this.SetStepState(e.UserState?.ToString());
				// With more than 33 steps the share is 2 or less, so progress within a step is not
				// shown. E.g. main 50, step 40, share 25: (5000 + 1000) / 10000 = 0.6.
				if(m_currentStepJump > 2)
					this.SetProgress((m_lastMainProgress * 100.0 + e.ProgressPercentage * m_currentStepJump) / 10000.0);
			}));
		}

		private void Step_Completed(object sender, EventArgs e)
		{
			var step = (ExecutionStep)sender;
			step.ProgressChanged -= this.Step_ProgressChanged;
			step.Completed -= this.Step_Completed;
		}

		private void Plan_Completed(object sender, EventArgs e)
		{
			// Invoke blocks the plan's thread until Close has run on the UI thread.
			this.Invoke(new Action(this.Close));
		}

		/// <summary>
		/// Handles the OnClosed event.
		/// </summary>
		/// <param name="e">EventArgs object that stores data associated with the event.</param>
		protected override void OnClosed(EventArgs e)
		{
			// Detached so the plan holds no reference to the closed screen.
			if(this.Plan != null)
			{
				this.Plan.Completed -= this.Plan_Completed;
				this.Plan.ProgressChanged -= this.Plan_ProgressChanged;
			}

			base.OnClosed(e);
		}
		#endregion

		private void StartFadeIn()
		{
			System.Windows.Forms.Timer tFade = new System.Windows.Forms.Timer();
			// 50 ms steps of 0.05 reach full opacity in 20 ticks, about 1 s; it also stops once
			// the handle is gone.
			tFade.Interval = 50;
			tFade.Tick += (object sender, EventArgs args) =>
			{
				if(this.IsHandleCreated && Opacity < 1)
					this.Opacity = Math.Min(1, this.Opacity + 0.05);
				else
					tFade.Stop();
			};
			tFade.Start();
		}
    }
}
