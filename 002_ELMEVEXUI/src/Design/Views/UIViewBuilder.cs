/*
 * Gathers what a generated UIView needs while its controls are built: data bindings, variant read
 * and write bindings, action bindings, tool tips, control instance bindings and controls with
 * layout state. Each of these is added to a collection on the wrapped view. Focus, the startup
 * member, commands and access settings pass straight through to the view, so the builder keeps no
 * copy of them. RegisterControl and Finish are virtual hooks that derived builders can extend; the
 * base versions only check for null or do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using ELMEVEX.Collections;
using ELMEVEX.ComponentModel;
using ELMEVEX.UI.ComponentModel;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Inputs;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Views
{
    public class UIViewBuilder : IUIViewBuilder
    {
        public UIView View { get; }
        public IUIViewGenerator Generator { get; }
        public UIModelDescriptor ModelDescriptor => View.ModelDescriptor;
        public UIViewBuilderSettings Settings { get; }
        public IDataMemberDescriptor FocusedMember
        {
            get => View.FocusedMember;
            set => View.FocusedMember = value;
        }

        public string StartupActiveMember
        {
            get => View.StartupActiveMember;
            set => View.StartupActiveMember = value;
        }

        public IList<UIElementCommandBase> Commands => View.Commands;
        public UIElementAccess WriteAccess
        {
            get => View.WriteAccess;
            set => View.WriteAccess = value;
        }

        public UIElementAccess ReadAccess
        {
            get => View.ReadAccess;
            set => View.ReadAccess = value;
        }

        /// <summary>
        /// A dictionary for this builder, keyed by any object; it starts empty and this class never
        /// clears it.
        /// </summary>
        public IDictionary<object, object> Cache { get; } = new Dictionary<object, object>();

        /// <summary>
        /// The view and the settings are required, but the generator is stored without a null
        /// check.
        /// </summary>
        public UIViewBuilder(UIView view, IUIViewGenerator viewGenerator, UIViewBuilderSettings settings)
        {
            Guard.ArgumentNotNull(view, nameof(view));
            Guard.ArgumentNotNull(settings, nameof(settings));
            View = view;
            Generator = viewGenerator;
            Settings = settings;
        }

        /// <summary>
        /// The base implementation only rejects a null control; overrides can add real
        /// registration.
        /// </summary>
        public virtual void RegisterControl(object control)
        {
            Guard.ArgumentNotNull(control, nameof(control));
        }

        public virtual void RegisterControlWithLayoutState(IControlWithLayoutState control, string layoutStateKey)
        {
            View.ControlsWithLayoutsStates.Add(new UIViewControlWithLayoutState(control, layoutStateKey));
        }

        public virtual void Finish()
        {
        }

        public void AddControlInstanceBinding(object control, IDataMemberDescriptor modelMember)
        {
            View.ControlsInstancesBindings.Add(new UIViewControlInstanceBinding(control, modelMember));
        }

        /// <summary>
        /// Convenience overload in which the control is both the root and the target of the
        /// binding.
        /// </summary>
        public void AddDataBinding(object control, IDataMemberDescriptor controlMember, IDataMemberDescriptor relatedMember, IDataMemberDescriptor dataMember, bool hasAffectOnControl, bool oneWayBinding)
        {
            AddDataBinding(control, control, controlMember, relatedMember, dataMember, hasAffectOnControl, oneWayBinding);
        }

        public void AddDataBinding(object control, string controlMember, IDataMemberDescriptor relatedMember, IDataMemberDescriptor dataMember, bool hasAffectOnControl, bool oneWayBinding)
        {
            AddDataBinding(control, control, controlMember, relatedMember, dataMember, hasAffectOnControl, oneWayBinding);
        }

        /// <summary>
        /// The control member name becomes a member-chain descriptor over the control's runtime
        /// type, and the descriptor overload then records the binding.
        /// </summary>
        public void AddDataBinding(object rootControl, object control, string controlMember, IDataMemberDescriptor relatedMember, IDataMemberDescriptor dataMember, bool hasAffectOnControl, bool oneWayBinding)
        {
            AddDataBinding(rootControl, control, ReflectionMemberDescriptor.CreateDataChainDescriptor(control.GetType(), controlMember), relatedMember, dataMember, hasAffectOnControl, oneWayBinding);
        }

        /// <summary>
        /// Every AddDataBinding overload ends here, and only dataMember is checked for null at this
        /// point.
        /// </summary>
        public void AddDataBinding(object rootControl, object control, IDataMemberDescriptor controlMember, IDataMemberDescriptor relatedMember, IDataMemberDescriptor dataMember, bool hasAffectOnControl, bool oneWayBinding)
        {
            Guard.ArgumentNotNull(dataMember, nameof(dataMember));
            var dataBinding = new UIViewDataBinding(rootControl, control, dataMember, controlMember, relatedMember, hasAffectOnControl, oneWayBinding);
            View.DataBindings.Add(dataBinding);
        }

        /// <summary>
        /// Records the read side and the write side separately and skips a side whose member is
        /// null. For example, passing the same descriptor as both readMember and writeMember gives
        /// one UIViewDataAccess entry that holds a Read item followed by a Write item.
        /// </summary>
        public void AddVariantBinding(object control, IDataMemberDescriptor readMember, object readValue, IDataMemberDescriptor writeMember, object writeValue)
        {
            if (readMember != null)
                AddVariantBinding(control, UIViewDataAccessItemType.Read, readMember, readValue);
            if (writeMember != null)
                AddVariantBinding(control, UIViewDataAccessItemType.Write, writeMember, writeValue);
        }

        private void AddVariantBinding(object control, UIViewDataAccessItemType accessType, IDataMemberDescriptor memberName, object memberValue)
        {
            // Reuses the first entry that already tracks this member, so that member keeps a
            // single list of affected controls.
            var entry = View.DataAccessBindings.FirstOrDefault(x => x.VariantMember == memberName);
            if (entry == null)
            {
                entry = new UIViewDataAccess(memberName);
                View.DataAccessBindings.Add(entry);
            }
            // A null value is stored as Boxes.True.
            entry.AffectedControls.Add(new UIViewDataAccessItem(control, accessType, memberValue ?? Boxes.True));
        }

        public void AddActionBinding(object control, string controlEventName, string actionName, bool actionStatusToControlStatus)
        {
            View.ActionBindings.Add(new UIViewActionBinding(control, controlEventName, actionName, actionStatusToControlStatus));
        }

        public void AddToolTip(object control, IDataMemberDescriptor relatedMember, string text, IDataMemberDescriptor textMember = null, IDisplayProvider displayProvider = null)
        {
            // relatedMember must not be null because its MemberName is read, and the tool tip
            // keeps only that name, not the descriptor.
            View.ToolTips.Add(new UIViewDataToolTip(control, relatedMember.MemberName, text, textMember, displayProvider));
        }
    }
}
