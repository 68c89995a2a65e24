/*
 * Wraps a dynamic window form and its view manager, and tracks which model state the user last
 * applied. Setting ViewContext sizes and titles the form from the model and records its version as
 * the accepted baseline. Each apply stores a snapshot and its version, and closing compares the
 * live version with it to ask whether to save. Between Shown and FormClosed the proxy answers the
 * static message and exception handler lookups for contexts that belong to this window.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.Forms;
using ELMEVEX.Reflection;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Design.Views;
using ELMEVEX.UI.Desktop;
using ELMEVEX.UI.Forms.Design;
using System.Drawing;

namespace ELMEVEX.UI.Forms.Windows
{
	/// <summary>
	/// Window proxy for the <see cref="DynamicForm"/> class
	/// </summary>
	class DynamicFormWindowProxy : FormWindowProxy, IDynamicWindow
    {
		/// <summary>
		/// Version of the model when it was last set or applied; 0 when the model does not
		/// implement IObjectVersion.
		/// </summary>
		private int m_acceptedVersion;
		private object m_acceptedModel;
		/// <summary>
		/// Set by Form_FormClosing when the close is refused, and read by View_Closing after Close
		/// returns.
		/// </summary>
		private bool m_dialogCloseCancel;
		/// <summary>
		/// Context kept while the form has no handle; Form_Load re-applies it and then clears it.
		/// </summary>
		private UIViewDataContext m_viewContext;

		/// <summary>
		/// Gets the dynamic view manager of the window
		/// </summary>
		public DynamicViewManager Manager
		{
			get { return ((IDynamicViewContainer)this.Form).Manager; }
		}

		/// <summary>
		/// Gets the parent container
		/// </summary>
		public IDynamicViewContainer ParentContainer
		{
			// A window proxy is a root container, so it never has a parent.
			get { return null; }
		}

		/// <summary>
		/// Gets or sets the view context associated to this window
		/// </summary>
		public UIViewDataContext ViewContext
		{
			get { return this.Manager.Root.ViewContext ?? m_viewContext; }
			set
			{
				if(this.ViewContext != value)
				{
					var model = value?.Model;
					// Takes the new model's current version as the baseline, so a freshly assigned
					// model does not count as changed on close.
					m_acceptedVersion = model is IObjectVersion ? ((IObjectVersion)model).Version : 0;
					m_acceptedModel = null;

					this.Form.DataBindings.Clear();

					if(model!=null)
					{
						var uiAtt = model.GetType().TryGetFirstAttribute<UIWindowLayout>(true);
						if(uiAtt != null)
						{
							// Clamps the attribute's minimum to at least 200x100; for example
							// MinWidth 150 and MinHeight 300 give 200x300.
							var minSize = new Size(Math.Max(200, (int)uiAtt.MinWidth), Math.Max(100, (int)uiAtt.MinHeight));
							this.Form.MinimumSize = minSize;
							// Shrinks the form to the minimum only when the current size is larger
							// in both width and height.
							if(minSize.Width < this.Form.Size.Width && minSize.Height < this.Form.Size.Height)
								this.Form.Size = this.Form.MinimumSize;
						}

						this.Form.Text = model.ToString();
					}

					if(this.Form.IsHandleCreated)
						this.Manager.Root.ViewContext = value;
					else
					{
						this.Manager.Root.ViewContext = value;
						m_viewContext = value;
					}
				}
			}
		}

		/// <summary>
		/// Gets the last model accepted (applied) by the window
		/// </summary>
		public object AcceptedModel
		{
			get { return m_acceptedModel; }
		}

		private object Model
		{
			get { return this.Manager.Root.ViewContext?.Model; }
		}

		public DynamicFormWindowProxy()
            :base(ControlDataTemplate.CreateDynamicWindow())
        {
			this.Form.SuspendLayout();

			if(this.Form is DynamicForm)
			{
				this.Form.Font = Navigator.DefaultFont;
				this.Form.BackColor = Navigator.DefaultBackColor;
				this.Form.ForeColor = Navigator.DefaultForeColor;
			}

			this.Icon = Navigator.DefaultIcon;
			this.Form.Size=new Size(600, 440);
			this.Form.MinimumSize = new Size(600, 440);
			this.Form.Load += this.Form_Load;
			this.Form.FormClosing += this.Form_FormClosing;
			this.Form.Shown += this.Form_Shown;
			this.Form.FormClosed += this.Form_FormClosed;

			this.Manager.Applying += this.View_Applying;
			this.Manager.Closing += this.View_Closing;

			this.Form.ResumeLayout();
        }

		private void Form_Load(object sender, EventArgs e)
		{
			// Applies the context set on the root or stashed before the handle existed, then clears
			// the stash so the getter reads the root.
			this.Manager.Root.ViewContext = this.ViewContext;
			m_viewContext = null;

			var model = this.Model;
			if(model==null)
				return;

			string defautlPropertyName = null;
			var att = model.GetType().TryGetFirstAttribute<DefaultPropertyAttribute>(true);

			if(att != null)
				defautlPropertyName = att.Name;

			if(!String.IsNullOrEmpty(defautlPropertyName))
			{
				// Focuses the first bound control, searched through all sections recursively,
				// whose source member matches the DefaultProperty name; any failure is ignored.
				Action setFocus = () =>
				{
					try
					{
						foreach(var db in CollectionHelper.GetRecursiveMany(this.Manager.Root, x => x.Sections, x => x.View?.DataBindings))
						{
							if(db.SourceMember.MemberName == defautlPropertyName)
							{
								((Control)db.Control).Focus();
								return;
							}
						}
					}
					catch { }
				};

				// Queued with BeginInvoke so the search runs after Load has finished.
				this.BeginInvoke(setFocus);
			}
		}

		private void Form_FormClosing(object sender, FormClosingEventArgs e)
		{
			if(!(this.Model is IObjectVersion))
				return;

			// Asks only when the version differs from the accepted one: Cancel keeps the window
			// open, Yes applies and keeps it open if the apply fails, and No closes without
			// saving.
			if((this.Model is IObjectVersion) ? (((IObjectVersion)this.Model).Version != m_acceptedVersion) : !Object.Equals(this.Model, m_acceptedModel))
			{
				var dlgRes = MessageBox.Show(ELMEVEX.Core.Resources.Questions.NeedSaveOnDataChange, ELMEVEX.Core.Resources.Names.Warning, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				if(dlgRes == System.Windows.Forms.DialogResult.Cancel)
				{
					m_dialogCloseCancel = true;
					e.Cancel = true;
					return;
				}
				else if(dlgRes == System.Windows.Forms.DialogResult.Yes)
				{
					if(!this.Manager.ExecuteApply(true))
					{
						m_dialogCloseCancel = true;
						e.Cancel = true;
						return;
					}
				}
			}
		}

		private void View_Applying(object sender, EventArgs e)
		{
			try
			{
				var model = this.Model;
				// Cloning keeps the accepted snapshot unchanged by later edits; the previous
				// snapshot is disposed unless it is the same object.
				model = model is ICloneable ? ((ICloneable)model).Clone() : this.Model;
				if(m_acceptedModel is IDisposable && m_acceptedModel!=model)
					((IDisposable)m_acceptedModel).Dispose();
				m_acceptedModel = model;
				m_acceptedVersion = model is IObjectVersion ? ((IObjectVersion)model).Version : 0;
			}
			catch(Exception ex)
			{
				((IExceptionHandler)this.Manager).HandleException(this.Manager, ex);
			}
		}

		private void View_Closing(object sender, DynamicViewClosingEventArgs e)
		{
			// Reset first because Close runs FormClosing, which may set the flag; its value then
			// tells the view whether closing was cancelled.
			m_dialogCloseCancel = false;
			this.DialogResult = e.ViewResult;

			this.Close();
			e.Canceled = m_dialogCloseCancel;
		}

		private void Form_Shown(object sender, EventArgs e)
		{
			// The handlers are static events, so they are added only while the window is shown and
			// removed in Form_FormClosed.
			UserMessageHelper.ExceptionHandlerContextResolve += this.UserMessageHelper_ExceptionHandlerContextResolve;
			UserMessageHelper.MessageHandlerContextResolve += this.UserMessageHelper_MessageHandlerContextResolve;
		}

		private void Form_FormClosed(object sender, FormClosedEventArgs e)
		{
			UserMessageHelper.ExceptionHandlerContextResolve -= this.UserMessageHelper_ExceptionHandlerContextResolve;
			UserMessageHelper.MessageHandlerContextResolve -= this.UserMessageHelper_MessageHandlerContextResolve;
		}

		private void UserMessageHelper_MessageHandlerContextResolve(MessageHandlerContextResolveEventArgs e)
		{
			if(this.IsThisContext(e.Context))
				e.MessageHandler = this.Manager;
		}

		private void UserMessageHelper_ExceptionHandlerContextResolve(ExceptionHandlerContextResolveEventArgs e)
		{
			if(this.IsThisContext(e.Context))
				e.ExceptionHandler = this.Manager;
		}

		private bool IsThisContext(object context)
		{
			if(context == null)
				return false;

			var vctx = this.ViewContext;
			if(vctx == null)
				return false;

			// A context belongs to this window when it is the view's controller or model, this
			// proxy or its manager.
			return (context == vctx.Controller || context == vctx.Model || context == this || context == this.Manager);
		}
	}
}
