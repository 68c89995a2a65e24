/*
 * Coordinates a tree of view sections rooted at one container: it builds views through a lazily
 * created generator, resolves links and commands by walking up the section chain, and runs the
 * Apply, Ok and Cancel flows against the root's controller. ExecuteCommand splits a command's
 * behavior into its kind plus flags, then runs the command before or after the matching Apply, Ok
 * or Cancel step. Ok runs Apply and then Close; Apply first commits the focused control's edit,
 * can validate, calls the controller's OnAccept and raises Applying; Close calls OnClosing and
 * then lets Closing handlers cancel. Messages go to a control named "Status" in the root view when
 * one exists and are hidden after a delay unless the pointer is over them; otherwise they, like
 * non-user exceptions, go to the shared message helpers.
 */
namespace ELMEVEX.UI
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using ELMEVEX;
    using ELMEVEX.Data;
    using ELMEVEX.Drawing;
    using ELMEVEX.Forms;
    using ELMEVEX.Reflection;
    using ELMEVEX.UI.Desktop;
    using ELMEVEX.UI.Design;
    using ELMEVEX.UI.Design.Views;
    using ELMEVEX.UI.Forms;
    using ELMEVEX.UI.Forms.Helpers;
    using ELMEVEX.User;
    using ELMEVEX.Utils;
    using System.Windows.Forms;

    public class DynamicViewManager : IExceptionHandler, IMessageHandler
    {
        private UIViewGenerator _generator;
        /// <summary>
        /// Each status message increments this counter, so a hide timer scheduled for an earlier
        /// message sees a stale id and leaves the panel alone.
        /// </summary>
        private int m_hideId;
        /// <summary>
        /// Created on the first Success message and reused for later ones.
        /// </summary>
        private Icon m_okIcon;

        public event EventHandler Applying;

        public event EventHandler<DynamicViewClosingEventArgs> Closing;

        public DynamicViewSection Root { get; }

        /// <summary>
        /// The getter creates a default generator on first use; the setter rejects null and, only
        /// when a different instance is assigned and the root already has a view, rebuilds that
        /// view with the new generator.
        /// </summary>
        public UIViewGenerator Generator
        {
            get
            {
                if (this._generator == null)
                {
                    this._generator = new UIViewGenerator();
                }
                return this._generator;
            }
            set
            {
                Guard.ArgumentNotNull(value, "value");
                if (this._generator != value)
                {
                    this._generator = value;
                    if (this.Root.View != null)
                    {
                        this.Root.ReplaceView();
                    }
                }
            }
        }

        public ILinkResolver LinkResolver { get; set; }

        public DynamicViewManager(object container)
        {
            Guard.ArgumentNotNull(container, "container");
            this.Root = new DynamicViewSection(this, container);
        }

        internal UIView CreateView(DynamicViewSection dynamicViewSection, UIViewDataContext context)
        {
            IDynamicViewContainer container = dynamicViewSection.Container as IDynamicViewContainer;
            // viewLevel is the number of sections GetRecursive yields when following LogicalParent
            // links from this section's logical parent, so more deeply nested sections get a
            // higher level.
            int viewLevel = (from x in dynamicViewSection.LogicalParent.GetRecursive<DynamicViewSection>((x => x.LogicalParent)) select x).Count<DynamicViewSection>();
            // A top-level section hosted in an IDynamicViewContainer whose own manager's root has
            // a logical parent sits inside another manager's view, so its level goes from 0 to 1;
            // for any other container the null-conditional comparison is false and no increment
            // happens.
            if ((viewLevel == 0) && ((container?.Manager.Root.LogicalParent) != null))
            {
                viewLevel++;
            }
            // A header appears only for a DynamicView with CreateHeader set, and a footer for a
            // DynamicView with CreateFooter set or for any Form. A Form is never partial, a
            // container that is neither Form nor DynamicView always is, and a DynamicView follows
            // its PartialView flag.
            return this.Generator.CreateView(context.Descriptor, new UIViewBuilderSettings
            {
                CreateHeader = new bool?((dynamicViewSection.Container as DynamicView)?.CreateHeader == true),
                CreateFooter = new bool?(((dynamicViewSection.Container as DynamicView)?.CreateFooter == true) || (dynamicViewSection.Container is Form)),
                ApplyStyles = true,
                PartialView = !(dynamicViewSection.Container is Form) && (!(dynamicViewSection.Container is DynamicView) || ((DynamicView)dynamicViewSection.Container).PartialView),
                ViewLevel = viewLevel
            }, null, dynamicViewSection.ViewSectionPath);
        }

        internal void ExecuteLink(DynamicViewSection section, object link)
        {
            try
            {
                Action action = null;
                // Walks from this section up its logical parents; at each level the controller is
                // asked first, and at a root section that section's own manager's LinkResolver is
                // the fallback. The first non-null action ends the search.
                foreach (DynamicViewSection section2 in section.GetRecursive<DynamicViewSection>((x => x.LogicalParent)))
                {
                    if (section2.ViewContext.Controller is ILinkResolver)
                    {
                        action = ((ILinkResolver)section2.ViewContext.Controller).Resolve(link);
                    }
                    if (((action == null) && section2.IsRoot) && section2.Manager.LinkResolver != null)
                    {
                        action = section2.Manager.LinkResolver.Resolve(link);
                    }
                    if (action != null)
                    {
                        break;
                    }
                }
                if (action != null)
                {
                    // Running the action inside the try means failures from both resolving and
                    // executing the link are shown against the section.
                    action();
                }
            }
            catch (Exception exception)
            {
                UserMessageHelper.ShowException(section, exception);
            }
        }

        public UICommandContext GetCommand(DynamicViewSection section, string commandName, bool statusFromCache)
        {
            // Follows Parent links, not LogicalParent, and binds the first section whose
            // descriptor defines the command to that section's model. Cached status is passed only
            // when statusFromCache is set, and null comes back when no section defines the name.
            foreach (DynamicViewSection section2 in section.GetRecursive<DynamicViewSection>((x => x.Parent)))
            {
                IUICommand command = section2.ViewContext.Descriptor.Commands[commandName];
                if (command != null)
                {
                    return new UICommandContext(command, section2.ViewContext.Model, this, statusFromCache ? section2.ViewContext.State.CommandStatusManager[command.Name] : null);
                }
            }
            return null;
        }

        public void ExecuteCommand(DynamicViewSection section, UICommandContext command)
        {
            // The ExecuteAfter and Validate flags are masked off to leave the command kind.
            // Example: Ok|ExecuteAfter gives behavior Ok, before false and validateBefore false,
            // so ExecuteOk runs first and the command executes only if it succeeded.
            UIActionBehavior behavior = command.Command.Behavior & ~(UIActionBehavior.ExecuteAfter | UIActionBehavior.Validate);
            bool before = (command.Command.Behavior & UIActionBehavior.ExecuteAfter) != UIActionBehavior.ExecuteAfter;
            bool validateBefore = (before && ((behavior == UIActionBehavior.Ok) || (behavior == UIActionBehavior.Apply)));
            bool explicitValidate = (command.Command.Behavior & UIActionBehavior.Validate) == UIActionBehavior.Validate;
            // With validation requested, the section is validated first and the command is
            // skipped, returning false, when the state is Error.
            Func<bool> action = (validateBefore || explicitValidate) ? new Func<bool>(() => (section.Validate().State == DataStateType.Error) ? false : command.Execute()) : new Func<bool>(command.Execute);
            switch (behavior)
            {
                case UIActionBehavior.Apply:
                    this.ExecuteActionWithBehavior(action, () => this.ExecuteApply(explicitValidate), before);
                    return;

                case UIActionBehavior.Ok:
                    this.ExecuteActionWithBehavior(action, () => this.ExecuteOk(explicitValidate), before);
                    return;

                case UIActionBehavior.Cancel:
                    this.ExecuteActionWithBehavior(action, new Func<bool>(this.ExecuteCancel), before);
                    return;
            }
            // Any other behavior just runs the action, and its result is ignored.
            action();
        }

        private void ExecuteActionWithBehavior(Func<bool> action, Func<bool> behaviorAction, bool before)
        {
            // When running before, a false from the action stops everything, so the behavior step
            // never runs; a false from the behavior step stops the after-action.
            if ((before && !action()) || !behaviorAction())
            {
                return;
            }
            if (!before)
            {
                action();
            }
        }

        protected internal bool ExecuteApply(bool validate)
        {
            // The focused control's pending edit is committed first so that validation and
            // OnAccept see it; if the control refuses, Apply stops.
            if (!this.EndEditOnActiveControl())
            {
                return false;
            }
            UIViewDataContext viewContext = this.Root.ViewContext;
            if (viewContext == null)
            {
                throw new InvalidOperationException("Can not execute Apply while ViewContext is not initalized.");
            }
            // The root is validated only for commands carrying the Validate flag, because
            // ExecuteCommand passes explicitValidate here.
            if (validate && (this.Root.Validate().State == DataStateType.Error))
            {
                return false;
            }
            try
            {
                if (viewContext.Controller is IDynamicController)
                {
                    ((IDynamicController)viewContext.Controller).OnAccept(viewContext.Model);
                }
            }
            catch (Exception exception)
            {
                // A bare OperationCanceledException counts as a silent cancel, and other
                // exceptions are shown; either way Applying is not raised.
                if (!(exception is OperationCanceledException) || (exception.InnerException != null))
                {
                    UserMessageHelper.ShowException(this, exception);
                }
                return false;
            }
            this.Applying?.Invoke(this, EventArgs.Empty);
            return true;
        }

        protected internal bool ExecuteOk(bool validate)
        {
            if (!this.ExecuteApply(validate))
            {
                return false;
            }
            // The view closes with result true only after Apply succeeded.
            return this.ExecuteClose(true);
        }

        protected internal bool ExecuteCancel()
        {
            return this.ExecuteClose(false);
        }

        protected internal bool ExecuteClose(bool result)
        {
            UIViewDataContext viewContext = this.Root.ViewContext;
            if (viewContext == null)
            {
                throw new InvalidOperationException("Can not execute Close while ViewContext is not initalized.");
            }
            try
            {
                // The controller can veto closing: OperationCanceledException cancels silently,
                // and any other exception is shown and also cancels.
                if (viewContext.Controller is IDynamicController)
                {
                    ((IDynamicController)viewContext.Controller).OnClosing(viewContext.Model);
                }
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception exception)
            {
                UserMessageHelper.ShowException(this, exception);
                return false;
            }
            EventHandler<DynamicViewClosingEventArgs> closing = this.Closing;
            if (closing != null)
            {
                DynamicViewClosingEventArgs e = new DynamicViewClosingEventArgs(result);
                // Any Closing handler can set Canceled to keep the view open.
                closing(this, e);
                if (e.Canceled)
                {
                    return false;
                }
            }
            return true;
        }

        private bool EndEditOnActiveControl()
        {
            // Root.Container is cast to Control here; when it is not inside a form there is no
            // edit to end.
            Form form = ((Control)this.Root.Container).FindForm();
            if (form == null)
            {
                return true;
            }
            // Walks from the focused control up to the form; the first control with a
            // parameterless EndEdit decides. A bool version's result is returned, a void version
            // counts as success, any exception gives false, and true is returned when no control
            // has EndEdit.
            for (Control control = form.FindFocusedControl(); (control != null) && (control != form); control = control.Parent)
            {
                try
                {
                    MethodInfo method = Method.Get(control.GetType(), "EndEdit", false, false, typeof(bool), new Type[0]);
                    if (method != null)
                    {
                        return (bool)method.Invoke(control, null);
                    }
                    method = Method.Get(control.GetType(), "EndEdit", false, false, typeof(void), new Type[0]);
                    if (method != null)
                    {
                        method.Invoke(control, null);
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        void IMessageHandler.HandleMessage(object context, DataStateType type, string messge, string title)
        {
            // Title and message are trimmed and joined on separate lines; whitespace-only parts
            // are skipped, and when both are empty nothing is shown.
            StringBuilder builder = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(title))
            {
                builder.AppendLine(title.Trim());
            }
            if (!string.IsNullOrWhiteSpace(messge))
            {
                builder.Append(messge.Trim());
            }
            if (builder.Length == 0)
            {
                return;
            }
            UIView view = this.Root.View;
            if (view != null)
            {
                Action<Control, Icon> action;
                // Searches every nested control of the view content for one named "Status".
                Control control = ((Control)view.Content).Controls.AllWithChilds().FirstOrDefault<Control>(x => x.Name == "Status");
                if (control != null)
                {
                    // The icon is set through reflection, so a status control without an Icon
                    // property of type Icon just gets no icon.
                    action = delegate (Control c, Icon x)
                    {
                        PropertyInfo property = c.GetType().GetProperty("Icon", typeof(Icon));
                        if (property != null)
                        {
                            property.SetValue(c, x, null);
                        }
                    };
                    control.BackColor = ModelStateStyles.GetModeStateFillColor(type, false);
                    control.ForeColor = ModelStateStyles.GetModeStateTextColor(type);
                    if (type == DataStateType.Success)
                    {
                        if (this.m_okIcon == null)
                        {
                            this.m_okIcon = ImageHelper.CreateIcon(UI.Resources.Icons.ok_32x32);
                        }
                        action(control, this.m_okIcon);
                    }
                    else
                    {
                        action(control, ModelStateStyles.GetModeStateIcon(type));
                    }
                    control.Visible = true;
                    control.Text = builder.ToString();
                    this.HideStatusAfter(control);
                    return;
                }
            }
            // Without a view or a Status control, the untrimmed message is shown through
            // UserMessageHelper and the title is dropped.
            UserMessageHelper.ShowMessage(null, type, messge, null);
        }

        private void HideStatusAfter(Control statusPanel)
        {
            int id = ++this.m_hideId;
            // Captures the new id and checks after 2500 ms whether the panel can be hidden.
            MainThreadManager.RunAfter(2500, () => this.HideStatusOnMouseleave(statusPanel, id));
        }

        private void HideStatusOnMouseleave(Control statusPanel, int hideId)
        {
            // A newer message or a disposed panel cancels this hide chain.
            if ((hideId == this.m_hideId) && !statusPanel.IsDisposed)
            {
                // While the pointer is over the panel, the check repeats every 200 ms. Example: if
                // the pointer stays until 3.1 s, checks run at 2.5, 2.7, 2.9 and 3.1 s, and the
                // panel hides at the first check after the pointer leaves.
                if (statusPanel.ClientRectangle.Contains(statusPanel.PointToClient(Control.MousePosition)))
                {
                    MainThreadManager.RunAfter(200, () => this.HideStatusOnMouseleave(statusPanel, hideId));
                }
                else
                {
                    statusPanel.Visible = false;
                }
            }
        }

        void IExceptionHandler.HandleException(object context, Exception exception)
        {
            // User exceptions without an inner exception appear as an Error status message. All
            // others go to UIManager with an anonymous context of the root's model, controller and
            // section, where model and controller are null if no view context exists.
            if (((exception is UserException) || (exception.GetType().TryGetFirstAttribute<UserExceptionAttribute>(true) != null)) && (exception.InnerException == null))
            {
                ((IMessageHandler)this).HandleMessage(this, DataStateType.Error, exception.Message, null);
            }
            else
            {
                UIViewDataContext viewContext = this.Root.ViewContext;
                UIManager.ShowException(new { Model = viewContext?.Model, Controller = viewContext?.Controller, Section = this.Root }, exception);
            }
        }
    }
}
