/*
 * Collects what a generated view needs at run time: sections, data, access and action bindings,
 * tooltips, and controls with suspended layout or kept layout state. A UIViewBuilder from
 * CreateBuilder fills these lists while controls are created. RegisterControl begins
 * initialization and suspends layout, Finish ends initialization, and ResumeLayout resumes the
 * suspended controls. UIViewDataContextState pairs a data context with a command status manager
 * that Refresh replaces.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.ComponentModel;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Views
{
	public class UIViewControlWithLayoutState
	{
		public IControlWithLayoutState Control { get; }
		public string LayoutStateKey { get; }

		public UIViewControlWithLayoutState(IControlWithLayoutState control, string layoutStateKey)
		{
			Control = control;
			LayoutStateKey = layoutStateKey;
		}
	}

	public class UIViewDataToolTip
	{
		public object Control { get; }
		public string RelatedProperty { get; }
		public string Text { get; }
		public DataBindingMember TextMember { get; }
		public IDisplayProvider DisplayProvider { get; }

		public UIViewDataToolTip(object control, string relatedProperty, string text, DataBindingMember textMember = null, IDisplayProvider displayProvider = null)
		{
			Control = control;
			DisplayProvider = displayProvider;
			RelatedProperty = relatedProperty;
			Text = text;
			TextMember = textMember;
		}
	}

	public class UIViewDataContextState
	{
		public UIViewDataContext Context { get; }
		/// <summary>
		/// Null until Refresh is first called. Each Refresh builds a new manager, so command
		/// destinations are worked out again from the current controller.
		/// </summary>
		public UICommandStatusManager CommandStatusManager { get; private set; }

		public UIViewDataContextState(UIViewDataContext dataContext)
		{
			Context = dataContext;
		}

		public void Refresh()
		{
			// Passing this lets the manager read Context on demand, so statuses follow the model
			// the context holds when they are next computed.
			CommandStatusManager = new UICommandStatusManager(this);
		}
	}

	public class UIView
	{
		public UIView Parent { get; }
		public string SectionPath { get; }
		public object Content { get; internal set; }
		public UIModelDescriptor ModelDescriptor { get; }
		/// <summary>
		/// These lists start empty and have private setters; the builder only appends to them.
		/// </summary>
		public IList<UIViewSection> Sections { get; private set; } = new List<UIViewSection>();
		public IList<UIViewControlWithLayoutState> ControlsWithLayoutsStates { get; } = new List<UIViewControlWithLayoutState>();

		// data
		public IList<UIViewDataBinding> DataBindings { get; private set; } = new List<UIViewDataBinding>();
		public IList<UIViewDataAccess> DataAccessBindings { get; private set; } = new List<UIViewDataAccess>();
		public IList<UIViewActionBinding> ActionBindings { get; private set; } = new List<UIViewActionBinding>();
		// ToolTips
		public IList<UIViewDataToolTip> ToolTips { get; private set; } = new List<UIViewDataToolTip>();
		// suspendLayout, resumeLayout
		public IList<object> SuspendControls { get; private set; } = new List<object>();

		internal TimeSpan ModelGenerationTime { get; set; }
		internal TimeSpan ViewModelGenerationTime { get; set; }
		internal TimeSpan ViewGenerationTime { get; set; }

		/// <summary>
		/// Only the descriptor is checked; parent and sectionPath are stored as given.
		/// </summary>
		public UIView(UIModelDescriptor modelDescriptor, UIView parent, string sectionPath)
		{
			Guard.ArgumentNotNull(modelDescriptor, nameof(modelDescriptor));

			ModelDescriptor = modelDescriptor;
			Parent = parent;
			SectionPath = sectionPath;
		}

		/// <summary>
		/// Counterpart of RegisterControl's SuspendLayout. Passing false resumes without forcing an
		/// immediate layout pass. Entries that are not WinForms controls are skipped.
		/// </summary>
		internal void ResumeLayout()
		{
			foreach (var control in SuspendControls)
			{
				if (control is Control c)
				{
					c.ResumeLayout(false);
				}
			}
		}

		/// <summary>
		/// Overridable factory; the default builder writes into this view's lists.
		/// </summary>
		protected internal virtual IUIViewBuilder CreateBuilder(UIViewGenerator viewGenerator, UIViewBuilderSettings settings)
		{
			return new UIViewBuilder(this, viewGenerator, settings);
		}

		protected class UIViewBuilder : IUIViewBuilder
		{
			public UIView View { get; }
			public UIViewGenerator Generator { get; }
			public UIModelDescriptor ModelDescriptor { get { return View.ModelDescriptor; } }
			public UIViewBuilderSettings Settings { get; }
			public IDictionary<object, object> Cache { get; } = new Dictionary<object, object>();

			/// <summary>
			/// Controls whose BeginInit was called, in registration order, so Finish can call
			/// EndInit on each.
			/// </summary>
			private IList<ISupportInitialize> m_initialize = new List<ISupportInitialize>();

			public UIViewBuilder(UIView view, UIViewGenerator viewGenerator, UIViewBuilderSettings settings)
			{
				Guard.ArgumentNotNull(view, nameof(view));
				Guard.ArgumentNotNull(settings, nameof(settings));

				View = view;
				Generator = viewGenerator;
				Settings = settings;
			}

			/// <summary>
			/// A control that is both ISupportInitialize and ScrollableControl gets both
			/// treatments. It then needs both Finish and the view's ResumeLayout to come back to
			/// normal.
			/// </summary>
			public virtual void RegisterControl(object control)
			{
				Guard.ArgumentNotNull(control, nameof(control));

				if (control is ISupportInitialize c)
				{
					c.BeginInit();
					m_initialize.Add(c);
				}

				if (control is ScrollableControl sc)
				{
					sc.SuspendLayout();
					View.SuspendControls.Add(control);
				}
			}

			public virtual void RegisterControlWithLayoutState(IControlWithLayoutState control, string layoutStateKey)
			{
				View.ControlsWithLayoutsStates.Add(new UIViewControlWithLayoutState(control, layoutStateKey));
			}

			/// <summary>
			/// Ends initialization in the same order it began.
			/// </summary>
			public virtual void Finish()
			{
				foreach (var item in m_initialize)
				{
					item.EndInit();
				}
			}

			/// <summary>
			/// Uses the control as its own root.
			/// </summary>
			public void AddDataBinding(object control, string controlPropertyName, string relatedProperty, string dataMember, bool hasAffectOnControl, bool oneWayBinding)
			{
				AddDataBinding(control, control, controlPropertyName, relatedProperty, dataMember, hasAffectOnControl, oneWayBinding);
			}

			/// <summary>
			/// An empty or null dataMember binds to the model's ToString instead of a property.
			/// Otherwise the property is looked up on the view's descriptor.
			/// </summary>
			public void AddDataBinding(object rootControl, object control, string controlPropertyName, string relatedProperty, string dataMember, bool hasAffectOnControl, bool oneWayBinding)
			{
				var binding = new UIViewDataBinding(
					rootControl: rootControl,
					control: control,
					sourceMember: string.IsNullOrEmpty(dataMember) ? DataBindingMember.CreateToString() : View.ModelDescriptor.GetProperty(dataMember).BindingDescriptor,
					targetMember: DataBindingMember.Create(control, controlPropertyName),
					relatedProperty: relatedProperty,
					hasAffectOnControl: hasAffectOnControl,
					oneWayBinding: oneWayBinding
				);

				View.DataBindings.Add(binding);
			}

			/// <summary>
			/// Each non-empty member name adds one entry, so a control with both read and write
			/// properties gets two entries.
			/// </summary>
			public void AddVariantBinding(object control, string readProperty, object readValue, string writeProperty, object writeValue)
			{
				if (!string.IsNullOrEmpty(readProperty))
					AddVariantBinding(control, UIViewDataAccessItemType.Read, readProperty, readValue);

				if (!string.IsNullOrEmpty(writeProperty))
					AddVariantBinding(control, UIViewDataAccessItemType.Write, writeProperty, writeValue);
			}

			/// <summary>
			/// Groups controls by member name only, whatever the access type. The first call for a
			/// name creates its UIViewDataAccess, and later calls append to it. Example: read "X"
			/// on one control and write "X" on another give one group with two items. A null value
			/// is stored as boxed true.
			/// </summary>
			private void AddVariantBinding(object control, UIViewDataAccessItemType accessType, string memberName, object memberValue)
			{
				var dataAccess = View.DataAccessBindings.FirstOrDefault(x => x.VariantMember.MemberName == memberName);

				if (dataAccess == null)
				{
					dataAccess = new UIViewDataAccess(View.ModelDescriptor.GetProperty(memberName).BindingDescriptor);
					View.DataAccessBindings.Add(dataAccess);
				}

				dataAccess.AffectedControls.Add(new UIViewDataAccessItem(control, accessType, memberValue ?? Boxes.True));
			}

			/// <summary>
			/// Only records the binding; no event is hooked here.
			/// </summary>
			public void AddActionBinding(object control, string controlEventName, string actionName, bool actionStatusToControlStatus)
			{
				View.ActionBindings.Add(new UIViewActionBinding(control, controlEventName, actionName, actionStatusToControlStatus));
			}

			/// <summary>
			/// A textMember is resolved to a property binding descriptor on the view's model; null
			/// leaves TextMember null.
			/// </summary>
			public void AddToolTip(object control, string relatedProperty, string text, string textMember = null, IDisplayProvider displayProvider = null)
			{
				View.ToolTips.Add(new UIViewDataToolTip(
					control,
					relatedProperty,
					text,
					textMember != null ? View.ModelDescriptor.GetProperty(textMember).BindingDescriptor : null,
					displayProvider
				));
			}
		}
	}
}
