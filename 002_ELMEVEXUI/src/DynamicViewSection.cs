/*
 * Hosts one generated UIView inside a WinForms container and keeps the view's controls in step
 * with a model. Setting ViewContext subscribes to the model's change notifications, then either
 * builds a new view through Manager.CreateView or pushes data into the current one.
 * ReplaceViewInContainer swaps the content control and rebuilds bindings, action events, tooltips,
 * layout persistence and one child section per section placeholder. Child sections share their
 * parent's list of deferred layout resumes and get their model through a synthetic binding on
 * ViewContextData. Data goes to controls in MoveDataToControls and back in MoveDataFromControl;
 * m_suppresDataBindingSynchronize keeps the two from echoing each other, and validation results
 * are shown as background colours, presenters and warning tooltips.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.ComponentModel;
using ELMEVEX.Data;
using ELMEVEX.IO;
using ELMEVEX.UI.ComponentModel;
using ELMEVEX.UI.Commands;
using ELMEVEX.UI.Design;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Design.Views;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Common;
using ELMEVEX.UI.Desktop.Controls.Layouts;
using ELMEVEX.UI.Forms;
using ELMEVEX.UI.Forms.Design;
using ELMEVEX.UI.Forms.Helpers;
using ELMEVEX.Utils;

namespace ELMEVEX.UI
{
    /// <summary>
    /// Sections form a tree. The public constructor makes a root for a given container, and
    /// RegisterSections builds a child for each section of the current view. Disposing a section
    /// disposes its children first. The section is handed to command-executing controls as their
    /// execution context.
    /// </summary>
    public class DynamicViewSection : ICommandExecutionContext, IDisposable
    {
        /// <summary>
        /// Holds the child sections of the current view, in View.Sections order. The list is
        /// rebuilt on every view swap and its members are disposed before the old view is removed.
        /// </summary>
        public List<DynamicViewSection> Sections { get; } = new List<DynamicViewSection>();

        private readonly IControlManager m_controlManager;
        private bool m_initializingView;
        /// <summary>
        /// A child's constructor takes its parent's instance, so a root and all its descendants
        /// share one list. Layout resumes queued by nested view swaps therefore all run when the
        /// top-level swap finishes.
        /// </summary>
        public readonly List<Action> m_initializingViewResumeActions;

        /// <summary>
        /// True while this section is pushing data to controls or pulling it from them. Change
        /// notifications that arrive then are not sent through the tree again, which stops
        /// model-to-control-to-model loops. Callers save and restore the flag rather than clearing
        /// it, so nested calls keep the outer value.
        /// </summary>
        private bool m_suppresDataBindingSynchronize;
        /// <summary>
        /// Holds the binding MoveDataToControls is pushing at this moment, or null.
        /// OnControlValueChanged uses it to ignore the echo from that control, and
        /// OnPropertyChanged uses it to defer a view rebuild.
        /// </summary>
        private ControlDataBinding m_currentPushingBinding;

        /// <summary>
        /// Lists the controls painted with a validation state by the last RefreshViewState. The
        /// next refresh compares against it to find which controls to reset to empty.
        /// </summary>
        private List<object> m_markedControls = new List<object>();
        private readonly List<ControlDataBinding> m_dataBindings = new List<ControlDataBinding>();
        /// <summary>
        /// Keeps each action binding with the exact delegate attached to its control's event, so
        /// UnregisterControlsEvents can remove that same delegate.
        /// </summary>
        private readonly List<Tuple<UIViewActionBinding, Delegate>> m_actionBindingsDeleagates = new List<Tuple<UIViewActionBinding, Delegate>>();

        private DynamicViewManager _manager;
        private DynamicViewSection _parent;
        private UIViewDataContext _viewContext;
        private UIView _view;
        private object _container;
        private bool _readOnly;
        private ModelState _modelState = ModelState.Empty;
        private ToolTip _toolTip;
        private ToolTip _toolTipInfo;

        public DynamicViewManager Manager => _manager;
        public DynamicViewSection Parent => _parent;
        /// <summary>
        /// A root section follows its LogicalParent, the section of an enclosing container, and
        /// takes that section's LogicalManager. A child section goes through its manager's root to
        /// reach the same chain. Once no logical parent is left, the section's own Manager is the
        /// result.
        /// </summary>
        public DynamicViewManager LogicalManager => (IsRoot ? LogicalParent : Manager.Root.LogicalParent)?.LogicalManager ?? Manager;
        /// <summary>
        /// Uses the real parent when there is one. Otherwise, if the container implements
        /// IDynamicViewContainer, uses the root section of the enclosing container's manager. Null
        /// means this is the logical root.
        /// </summary>
        public DynamicViewSection LogicalParent => Parent ?? ((Container as IDynamicViewContainer)?.ParentContainer)?.Manager.Root;
        public bool IsRoot => Parent == null;
        public bool IsLogicalRoot => LogicalParent == null;
        /// <summary>
        /// Dispose nulls _manager, so a missing manager marks the section as disposed.
        /// </summary>
        private bool IsDisposed => Manager == null;

        public object Container => _container;

        public UIView View
        {
            get
            {
                return _view;
            }
            // Only ReplaceViewInContainer changes the field, passed by ref, so every assignment
            // also swaps the content in the container.
            private set
            {
                if (_view != value)
                {
                    ReplaceViewInContainer(ref _view, value);
                }
            }
        }

        public UIViewDataContext ViewContext
        {
            get
            {
                return _viewContext;
            }
            // Throws once the section is disposed. Assigning the same instance does nothing; any
            // other value goes through ReplaceViewContext.
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException("DynamicViewSection");
                if (_viewContext != value)
                {
                    ReplaceViewContext(ref _viewContext, value);
                }
            }
        }

        /// <summary>
        /// A child section's synthetic binding reads and writes this property. Pushing a parent
        /// property into the child therefore replaces the child's context.
        /// </summary>
        private object ViewContextData
        {
            get
            {
                return ViewContext?.Model;
            }
            set
            {
                // Both sides are typed object, so this is a reference comparison: assigning the
                // same model instance again does not build a new context.
                if (ViewContextData != value)
                {
                    ReplaceViewContextData(value);
                }
            }
        }

        internal bool InitializingView => m_initializingView;
        internal UIViewSection ViewSection { get; }
        internal string ViewSectionPath { get; }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                // A change re-runs RefreshVariantVisible, which recomputes the read-only state of
                // bound controls. This only happens when a view exists.
                if (_readOnly != value)
                {
                    _readOnly = value;

                    if (View != null)
                    {
                        RefreshVariantVisible();
                    }
                }
            }
        }

        public ModelState ModelState
        {
            // The getter never returns null; a null field reads as ModelState.Empty.
            get { return _modelState ?? ModelState.Empty; }
            set
            {
                // Equal states are ignored, so assigning an equivalent state does not repaint. A
                // different state repaints the controls, but only when a view exists.
                if (!ModelState.EqualsStates(_modelState, value))
                {
                    _modelState = value;

                    if (View != null)
                    {
                        RefreshViewState();
                    }
                }
            }
        }

        /// <summary>
        /// A settings store supplied by the model, in which control layouts are saved under their
        /// LayoutStateKey. ApplyLayoutAndAttachEvents sets it and DetachLayoutEvents clears it;
        /// while it is null no layout is saved.
        /// </summary>
        private ELMEVEX.Settings.ISettingsContext LayoutRestoreSettingsContext { get; set; }

        /// <summary>
        /// Builds a root section: it has no parent and no ViewSection, and it starts its own
        /// resume-action list. No view exists until ViewContext is assigned.
        /// </summary>
        public DynamicViewSection(DynamicViewManager manager, object container)
        {
            Guard.ArgumentNotNull(manager, "manager");
            Guard.ArgumentNotNull(container, "container");

            _container = container;
            _manager = manager;

            m_controlManager = manager.Generator.ControlManager;
            m_initializingViewResumeActions = new List<Action>();
        }

        /// <summary>
        /// Builds a child section for one placeholder of the parent's view. It takes the parent's
        /// resume list and listens for the placeholder's visibility changes.
        /// </summary>
        private DynamicViewSection(DynamicViewManager manager, object container, DynamicViewSection parent, UIViewSection viewSection)
        {
            Guard.ArgumentNotNull(manager, "manager");
            Guard.ArgumentNotNull(container, "container");
            Guard.ArgumentNotNull(parent, "parent");
            Guard.ArgumentNotNull(viewSection, "viewSection");

            _container = container;
            _manager = manager;
            _parent = parent;
            ViewSection = viewSection;
            // Joins the parent's path and this section's ModelMember with a dot, which places the
            // section by model path within the root.
            ViewSectionPath = DataHelper.JoinWithoutNullOrEmpty(".", Parent.ViewSectionPath, viewSection.ModelMember);
            m_controlManager = manager.Generator.ControlManager;
            m_initializingViewResumeActions = parent.m_initializingViewResumeActions;
            AttachSectionPlaceholderVisibilityChangedEvent();
        }

        private void ReplaceViewContextData(object newContextData)
        {
            // A null model gives a null context. Otherwise the model's default controller is used,
            // or, when it has none, the parent's controller.
            var ctx = newContextData == null ? default(UIViewDataContext) : new UIViewDataContext(newContextData, UIModelDescriptor.GetDefaultController(newContextData) ?? Parent?.ViewContext?.Controller);

            // Initialised here so that ReplaceViewContext finds a Descriptor and does not
            // initialise the context a second time.
            if (ctx != null)
                ctx.Initialize(Manager.Generator.ModelDescriptorProvider);

            ViewContext = ctx;
        }

        private void ReplaceViewContext(ref UIViewDataContext currentContext, UIViewDataContext newContext)
        {
            // The ref parameter is the _viewContext field itself. Detaching must come before the
            // assignment, because DetachModelPropertyChangedEvent reads ViewContext and must still
            // see the old model.
            if (currentContext != null)
                DetachModelPropertyChangedEvent();

            // Written to the field rather than the property, so the old view is not repainted for
            // a context that is leaving.
            _modelState = ModelState.Empty;
            currentContext = newContext;

            if (currentContext == null)
            {
                // A null context removes the view. A child section then puts back an empty
                // placeholder.
                View = null;
                return;
            }

            // Through the ref, ViewContext now returns the new context, so this subscribes to the
            // new model.
            AttachModelPropertyChangedEvent();

            if (currentContext.Descriptor == null)
                currentContext.Initialize(Manager.Generator.ModelDescriptorProvider);

            // The view is rebuilt only when none exists or its descriptor does not fit the new
            // model. Otherwise the existing controls are reused and just refilled.
            if (View == null || !View.ModelDescriptor.IsCompatibleWith(currentContext.Descriptor))
            {
                ReplaceView();
            }
            else
            {
                MoveDataToControls();
            }
        }

        /// <summary>
        /// Builds a new view for the current context and swaps it in, carrying the focus state over
        /// to the new controls.
        /// </summary>
        internal void ReplaceView()
        {
            var newView = Manager.CreateView(this, _viewContext);
            var dt = DateTime.Now;
            // Focus is captured before the swap, because the old content is removed and disposed
            // during it.
            var focusState = View != null ? m_controlManager.GetFocusState(View.Content) : null;
            View = newView;

            if (focusState != null)
                m_controlManager.RestoreFocusState(newView.Content, focusState);

            var rtTime = DateTime.Now - dt;
        }

        /// <summary>
        /// Swaps currentView for newView inside the container. It tears down the old view's hooks,
        /// registers the new view's hooks, pushes data, inserts the content at the old slot,
        /// updates the section placeholder, disposes the old child and queues the layout resume. A
        /// swap is top-level when this is a root or the parent is not initialising; nested swaps
        /// leave suspend and resume to the top-level one.
        /// </summary>
        private void ReplaceViewInContainer(ref UIView currentView, UIView newView)
        {
            // The container must be a WinForms Control here; any other type fails this cast.
            var container = (Control)Container;
            var isTopLevelInitialize = IsRoot || !Parent.InitializingView;
            object oldChild = null;
            object oldChildLayoutInfo = null;
            object newContent = null;

            // While this flag is set, MoveDataToControls does not recurse into children and
            // RefreshVariantVisible does not suspend layouts itself; the top-level swap has
            // already suspended the container.
            m_initializingView = true;
            try
            {
                if (isTopLevelInitialize)
                {
                    SuspendUpdateHelper.Suspend(container);
                    container.SuspendLayout();
                }

                if (currentView != null) //Remove old view
                {
                    var oldContent = (Control)currentView.Content;
                    oldChild = oldContent;
                    // The old content's layout info is captured so the new content can be inserted
                    // at the same position in the container.
                    oldChildLayoutInfo = m_controlManager.GetChildLayoutInfo(container, oldContent);

                    // Teardown runs while View still returns the old view, because these methods
                    // read View.
                    DetachLayoutEvents();
                    DetachControlsPropertyChangedEvent();
                    UnregisterControlsBindings();
                    UnregisterToolTips();
                    UnregisterControlsEvents();
                    UnregisterSections();

                    // Layout is suspended on the old view's SuspendControls before its content is
                    // hidden and removed.
                    foreach (Control suspendControl in currentView.SuspendControls)
                        suspendControl.SuspendLayout();

                    oldContent.Visible = false;
                    m_controlManager.RemoveChild(container, oldContent);
                }
                else if (ViewSection != null)
                {
                    // A child section with no view yet still has its template placeholder in the
                    // slot. Its handler is detached and it is removed, and its layout info is kept
                    // for the new content.
                    DetachSectionPlaceholderVisibilityChangedEvent();
                    oldChild = ViewSection.Placeholder;
                    oldChildLayoutInfo = m_controlManager.GetChildLayoutInfo(container, oldChild);
                    m_controlManager.RemoveChild(container, ViewSection.Placeholder);
                }

                // The registration methods below read View, which is this same field through the
                // ref.
                currentView = newView; //To initialize this.View properties

                if (currentView != null) //Add new view
                {
                    var newContentControl = (Control)currentView.Content;
                    newContent = newContentControl;

                    // Children are registered before the bindings, because
                    // RegisterControlsBindings adds one binding for each entry in Sections.
                    RegisterSections();
                    RegisterControlsEvents();
                    RegisterControlsBindings();
                    RegisterToolTips();
                    AttachControlsPropertyChangedEvent();
                    ApplyLayoutAndAttachEvents();

                    // Data is pushed before the content is inserted, so the control first appears
                    // already filled.
                    MoveDataToControls();

                    // Content docked to Fill is inserted without the old layout info, unless the
                    // container is a grid layout, where the cell position is still needed.
                    if (newContentControl.Dock == DockStyle.Fill && !(container is IGridLayoutControl))
                        m_controlManager.InsertChild(container, newContentControl, null);
                    else
                        m_controlManager.InsertChild(container, newContentControl, oldChildLayoutInfo);

                    // The new content becomes the section placeholder, so the next swap and the
                    // parent's visibility bindings act on it.
                    if (ViewSection != null)
                    {
                        ViewSection.Placeholder = newContentControl;
                        ReplaceParentBindings(oldChild, newContentControl);
                    }
                }
                else if (ViewSection != null)
                {
                    // When no view is left, an empty placeholder keeps the slot. The parent's
                    // bindings still have a target, and a later context can find the slot again.
                    var placeholder = ControlDataTemplate.CreatePlaceholderControl();
                    newContent = placeholder;

                    m_controlManager.InsertChild(container, placeholder, oldChildLayoutInfo);
                    ViewSection.Placeholder = placeholder;
                    ReplaceParentBindings(oldChild, placeholder);

                    AttachSectionPlaceholderVisibilityChangedEvent();
                }

                // The old content or placeholder is disposed only after its replacement is in the
                // container.
                if (oldChild is IDisposable)
                    ((IDisposable)oldChild).Dispose();

                // Queued on the shared list. For a nested swap it runs later, when the top-level
                // swap drains the list.
                m_initializingViewResumeActions.Add(SuspendResumeEndInvokeAction);

                if (isTopLevelInitialize)
                {
                    // Runs every queued resume, this swap's and those of nested child swaps, then
                    // clears the list so none runs twice.
                    Action resumeAction = () =>
                        {
                            foreach (var action in m_initializingViewResumeActions)
                                action.Invoke();

                            m_initializingViewResumeActions.Clear();
                        };

                    // Resumes at once when the container has a handle or is not a Form. A Form
                    // that is not yet shown is made fully transparent, and the resume is deferred
                    // to its first VisibleChanged, posted with BeginInvoke so that it runs after
                    // the show.
                    if (container.IsHandleCreated || !(container is Form))
                        resumeAction.Invoke();
                    else
                    {
                        ((Form)container).Opacity = 0d;

                        // The handler removes itself first, so the deferred resume runs only once.
                        EventHandler onVisibleHanged = null;
                        onVisibleHanged = (s, e) =>
                            {
                                container.VisibleChanged -= onVisibleHanged;
                                container.BeginInvoke((Action)(() =>
                                    {
                                        SuspendUpdateHelper.Suspend(container);
                                        resumeAction();
                                        ((Form)container).Opacity = 1d;
                                        SuspendUpdateHelper.Resume(container, true);
                                    }
                                ));
                            };

                        container.VisibleChanged += onVisibleHanged;
                    }
                }
            }
            finally
            {
                // The flag is cleared even when the swap throws, so later pushes recurse into
                // children again.
                m_initializingView = false;
            }

            // Resumes the new view's SuspendControls in reverse of their listed order. For a
            // top-level swap it also resumes the container, lays it out and resumes painting.
            void SuspendResumeEndInvokeAction()
            {
                if (newView != null)
                    foreach (Control suspendControl in Enumerable.Reverse<object>(newView.SuspendControls))
                        suspendControl.ResumeLayout(false);

                if (isTopLevelInitialize)
                {
                    container.ResumeLayout(false);

                    // When the container layout resizes the content, that resize lays the content
                    // out. When the size is unchanged, the content's layout is forced here.
                    if (newContent != null)
                    {
                        var size = ((Control)newContent).Size;
                        container.PerformLayout();

                        //Jak coś nie dotrzyma złożonego sobie honorowo i uroczyście przyrzeczenia, to i tak zostanie wykonany PerformLayout ;]
                        if (size == ((Control)newContent).Size)
                        {
                            ((Control)newContent).PerformLayout();
                        }
                    }

                    //NOTE: Mogą pojawić się znaczniki do suspendu z tego samego powodu dla któego dostępna jest metoda SuspendUpdateHelper.ForceInvalidateAndResumeAsync
                    //Zachodzi bardzo prawdopodobna szansa pojawienia się się nowego znacznika SuspendUpdate w kontrolce zamykającej słomkę
                    SuspendUpdateHelper.Resume(container, true);

                    // Painting of the container was suspended, so the parent's area is invalidated
                    // to redraw it.
                    if (container.Parent != null)
                        container.Parent.Invalidate(false);
                }
            }
        }

        /// <summary>
        /// The parent's data-access items hold direct control references. Pointing them at the new
        /// child keeps variant visibility and read-only toggles working after the swap. Only called
        /// for child sections, which always have a Parent.
        /// </summary>
        private void ReplaceParentBindings(object oldChild, object newChild)
        {
            foreach (var viewDataAccess in Parent.View.DataAccessBindings)
            {
                foreach (var item in viewDataAccess.AffectedControls)
                {
                    if (item.Control == oldChild)
                        item.Control = newChild;
                }
            }
        }

        /// <summary>
        /// Creates one child section for each section of the view, hosted in the parent control of
        /// that section's placeholder. The child constructor subscribes to the placeholder's
        /// visibility.
        /// </summary>
        private void RegisterSections()
        {
            foreach (var section in View.Sections)
            {
                var container = m_controlManager.GetParentControl(section.Placeholder);

                // A placeholder without a parent cannot be given a container, so the view is
                // rejected.
                if (container == null)
                    throw new Exception("No parent found for child section. Propably view has only one control which is a section (View.Content == Sections[0].Placeholder).");

                var subSection = new DynamicViewSection(Manager, container, this, section);
                Sections.Add(subSection);
            }
        }

        /// <summary>
        /// Children are disposed through the explicit interface, which tears down their own
        /// children recursively.
        /// </summary>
        private void UnregisterSections()
        {
            foreach (var section in Sections)
                ((IDisposable)section).Dispose();

            Sections.Clear();
        }

        private void AttachSectionPlaceholderVisibilityChangedEvent()
        {
            ((Control)ViewSection.Placeholder).VisibleChanged += DynamicViewSection_VisibleChanged;
        }

        private void DetachSectionPlaceholderVisibilityChangedEvent()
        {
            ((Control)ViewSection.Placeholder).VisibleChanged -= DynamicViewSection_VisibleChanged;
        }

        /// <summary>
        /// The parent's push skips section bindings whose placeholder the user cannot see. A
        /// visibility change therefore re-runs the parent's push so the child gets its model,
        /// unless the parent is syncing at the moment.
        /// </summary>
        private void DynamicViewSection_VisibleChanged(object sender, EventArgs e)
        {
            //NOTE: Wymagane do tego żeby IsVisible kontrolek dekorowanych ShowConditionAttribute działały jak widok nie jest jeszcze zainicjowany
            if (!Parent.m_suppresDataBindingSynchronize)
                Parent.MoveDataToControls();
        }

        /// <summary>
        /// Only models that implement INotifyPropertyChanged are observed. Other models are
        /// refreshed only through control edits or explicit pushes.
        /// </summary>
        private void AttachModelPropertyChangedEvent()
        {
            if (ViewContext?.Model is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)ViewContext.Model).PropertyChanged += OnPropertyChanged;
            }
        }

        private void DetachModelPropertyChangedEvent()
        {
            if (ViewContext?.Model is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)ViewContext.Model).PropertyChanged -= OnPropertyChanged;
            }
        }

        /// <summary>
        /// A null PropertyName together with a stale descriptor means the model's shape changed.
        /// The descriptor is re-initialised and the view rebuilt; when this happens during a push,
        /// the rebuild is posted with BeginInvoke so the bindings being iterated are not replaced
        /// under the loop. Any other change refreshes the whole tree from the root unless a sync is
        /// running.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == null && View != null && !ViewContext.Descriptor.IsUpToDate())
            {
                Action a = () =>
                {
                    ViewContext.Initialize(Manager.Generator.ModelDescriptorProvider);

                    ReplaceView();
                };

                if (m_currentPushingBinding == null)
                    a.Invoke();
                else
                    m_controlManager.BeginInvoke(View.Content, a, null);

                return;
            }

            if (m_suppresDataBindingSynchronize)
                return;

            // Pushing from the root also updates parent and sibling sections that show the same
            // model.
            Manager.Root.MoveDataToControls();
        }

        /// <summary>
        /// Only two-way bindings listen for control changes; one-way bindings just receive pushes.
        /// </summary>
        private void AttachControlsPropertyChangedEvent()
        {
            foreach (var binding in m_dataBindings)
            {
                if (!binding.Binding.OneWayBinding)
                    binding.RegisterControlDataChanged();
            }
        }

        private void DetachControlsPropertyChangedEvent()
        {
            foreach (var binding in m_dataBindings)
            {
                if (!binding.Binding.OneWayBinding)
                    binding.UnregisterControlDataChanged();
            }
        }

        /// <summary>
        /// Outside a sync, a control edit is pulled and the tree refreshed. During a push, a change
        /// raised by some other control, for example as a side effect, is pulled into the model
        /// without a new push. The change from the binding being pushed is ignored, because it came
        /// from the model. Pull errors are discarded.
        /// </summary>
        private void OnControlValueChanged(ControlDataBinding binding)
        {
            if (!m_suppresDataBindingSynchronize)
            {
                MoveDataFromControl(binding);
            }
            else if (binding != m_currentPushingBinding)
            {
                try
                {
                    if (!binding.Binding.OneWayBinding)
                        binding.Binding.PullData(ViewContext.Model, binding.Binding.Control);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Finds each action binding's event by name on the control's runtime type. A binding is
        /// skipped when the event does not exist or its handler shape is not supported.
        /// </summary>
        private void RegisterControlsEvents()
        {
            if (View == null)
                return;

            foreach (var ab in View.ActionBindings)
            {
                var evi = ab.Control.GetType().GetEvent(ab.ControlEventName); //ChangedParentType
                if (evi == null)
                    continue;

                var deleg = CreateExecuteActionDelegate(evi.EventHandlerType, ab);
                if (deleg == null)
                    continue;
                evi.AddEventHandler(ab.Control, deleg);
                m_actionBindingsDeleagates.Add(Tuple.Create(ab, deleg));
            }
        }

        private void UnregisterControlsEvents()
        {
            foreach (var t in m_actionBindingsDeleagates)
            {
                // The event is looked up again by name so the stored delegate can be removed from
                // the same event.
                var evi = t.Item1.Control.GetType().GetEvent(t.Item1.ControlEventName); //ChangedParentType
                if (evi == null)
                    continue;

                evi.RemoveEventHandler(t.Item1.Control, t.Item2);
            }

            m_actionBindingsDeleagates.Clear();
        }

        /// <summary>
        /// Only handlers shaped like (object, TEventArgs) are supported. The generic ExecuteAction
        /// is closed over the arguments type, so a MouseEventHandler binds to
        /// ExecuteAction&lt;MouseEventArgs&gt;. With throwOnBindFailure false, an incompatible pair
        /// gives null instead of an exception.
        /// </summary>
        private Delegate CreateExecuteActionDelegate(Type eventHandlerType, UIViewActionBinding actionBinding)
        {
            var awrapper = new ActionDelegateWraper(this, actionBinding);

            var pis = eventHandlerType.GetMethod("Invoke").GetParameters();
            if (pis.Length == 2 && pis[0].ParameterType == typeof(object) && typeof(EventArgs).IsAssignableFrom(pis[1].ParameterType))
            {
                var m = awrapper.GetType().GetMethod("ExecuteAction");
                m = m.MakeGenericMethod(pis[1].ParameterType);

                return Delegate.CreateDelegate(eventHandlerType, awrapper, m, false);
            }

            return null;
        }

        /// <summary>
        /// Builds three kinds of bindings: those declared by the view, one for each child section,
        /// and, for a root hosted in a control, one that writes to the container's Text.
        /// </summary>
        private void RegisterControlsBindings()
        {
            if (View == null)
                return;

            foreach (var databinding in View.DataBindings)
            {
                var b = new ControlDataBinding { Owner = this, Binding = databinding };
                m_dataBindings.Add(b);

                // Controls that execute commands run them in the context of this section.
                if (b.Binding.Control is Commands.ICommandExecutor)
                    ((Commands.ICommandExecutor)b.Binding.Control).CommandExecutionContext = this;
            }

            foreach (var c in Sections)
            {
                // The source is the ModelMember property of this section's descriptor; the target
                // reads and writes the child's ViewContextData. Pushing it hands the child its
                // model, which may build the child's view.
                var b = new ControlDataBinding
                    {
                        Owner = this,
                        Binding = new UIViewDataBinding(c, c, View.ModelDescriptor.GetProperty(c.ViewSection.ModelMember).BindingDescriptor,
                            DataBindingMember.Create(typeof(object), string.Empty, x => ((DynamicViewSection)x).ViewContextData, (x, v) => ((DynamicViewSection)x).ViewContextData = v), string.Empty, true, true)
                    };

                m_dataBindings.Add(b);
            }

            //Hack, bo akurat wpisy w Titlebarze i w okienku wiadomościach nie mają BindingDescribe'a
            if (IsRoot && Container is Control)
            {
                // Pushes a member built by DataBindingMember.CreateToString into the container's
                // Text property, so a form's caption follows the model.
                var b = new ControlDataBinding
                    {
                        Owner = this,
                        Binding = new UIViewDataBinding(Container, Container, DataBindingMember.CreateToString(), DataBindingMember.Create(Container, "Text"), "", true, true)
                    };

                m_dataBindings.Add(b);
            }
        }

        /// <summary>
        /// Clearing the list does not unsubscribe anything, so DetachControlsPropertyChangedEvent
        /// must run first, as it does in both the view swap and Dispose.
        /// </summary>
        private void UnregisterControlsBindings()
        {
            m_dataBindings.Clear();
        }

        /// <summary>
        /// Pulls one control's value into the model, then refreshes the whole tree from the root,
        /// skipping that binding so the control being edited is not overwritten.
        /// </summary>
        private void MoveDataFromControl(ControlDataBinding binding)
        {
            var suppreesDataBindingSychronize = m_suppresDataBindingSynchronize;
            m_suppresDataBindingSynchronize = true;

            try
            {
                var currentView = View;

                //NOTE: Preoblemy kiedy następuje zmiana wartości wywołana w tym pushu a zmiana jest ignorowana w kompensatorze (m_suppresDataBindingSynchronize = true)

                try
                {
                    var bind = binding.Binding;
                    // Only two-way bindings write back into the model.
                    if (!bind.OneWayBinding)
                        bind.PullData(ViewContext.Model, bind.Control);
                }
                catch (Exception) { } //W desginerze dostajemy NullRef jak referncja do parent Null

                // Writing the model may have rebuilt the view. The old bindings no longer apply,
                // so nothing more is pushed.
                if (currentView != View)
                    return;

                Manager.Root.MoveDataToControls(binding);
            }
            finally
            {
                m_suppresDataBindingSynchronize = suppreesDataBindingSychronize;
            }
        }

        /// <summary>
        /// Refreshes command statuses, variant visibility, read-only state and the action controls,
        /// then pushes each binding's model value into its control, and finally, outside view
        /// initialisation, pushes into each child that has a view. View and ViewContext must both
        /// be set.
        /// </summary>
        private void MoveDataToControls(ControlDataBinding except = null)
        {
            var suppreesDataBindingSychronize = m_suppresDataBindingSynchronize;
            m_suppresDataBindingSynchronize = true;

            try
            {
                ViewContext.State.CommandStatusManager.Refresh();

                RefreshVariantVisible();
                RefreshBottomMenu();

                var focus = m_controlManager.GetFocusState(View.Content);

                // Skips a section binding whose placeholder the user cannot see. Skips the
                // excepted binding, and any binding whose root control is hidden, unless it allows
                // pushing when hidden and its parent is visible.
                foreach (var b in m_dataBindings)
                {
                    //Jak Ukrywamy lub pokazujemy Section to nie nas wysyłamy bindy tylko PlaceHoldera
                    if (b.Binding.Control is DynamicViewSection)
                    {
                        var ph = ((DynamicViewSection)b.Binding.Control).ViewSection.Placeholder;

                        if (!m_controlManager.GetIsVisibleForUser(ph))
                            continue;
                    }
                    else if (b == except || (!m_controlManager.GetIsVisible(b.Binding.RootControl) && (!b.Binding.PushWhenNotVisible || !m_controlManager.GetIsVisible(m_controlManager.GetParentControl(b.Binding.RootControl)))))
                        continue;

                    // Marks the binding being pushed, so the change it raises in its own control
                    // is not taken as a user edit.
                    m_currentPushingBinding = b;

                    try
                    {
                        // Focus is restored only when the push set a value and the pushed control
                        // is the one that had focus. Failures of a single binding are ignored.
                        var c = b.Binding.Control;

                        //Ustawiamy FocusState tylko jak wartosc została poprawnie ustawiona
                        if (b.Binding.PushData(ViewContext.Model, c) && focus?.Control == c)
                            m_controlManager.RestoreFocusState(View.Content, focus);
                    }
                    catch (Exception) { }

                    m_currentPushingBinding = null;
                }

                // While this section's view is being built, children are not pushed into; they get
                // their models through the section bindings above.
                if (!InitializingView)
                {
                    foreach (var section in Sections)
                    {
                        if (section.View != null)
                        {
                            section.MoveDataToControls(except);
                        }
                    }
                }
            }
            finally
            {
                m_suppresDataBindingSynchronize = suppreesDataBindingSychronize;
            }
        }

        /// <summary>
        /// Data-access bindings first: the variant member is read, and each affected item matches
        /// when its VariantValue equals that value. Write items set read-only on a mismatch or when
        /// the section is ReadOnly; other items show or hide their control. Then bound controls not
        /// yet decided get read-only from the section or from the property, and the changes are
        /// applied.
        /// </summary>
        private void RefreshVariantVisible()
        {
            var suppressLayout = !InitializingView;
            var readOnly = ReadOnly;

            var layoutToResume = new HashSet<Control>();
            var controlsReadOnly = new Dictionary<object, bool>();

            foreach (var dataAccessBinding in View.DataAccessBindings)
            {
                var dataAccessValue = dataAccessBinding.VariantMember.Getter(ViewContext.Model);
                foreach (var accessItem in dataAccessBinding.AffectedControls)
                {
                    var control = (Control)accessItem.Control;
                    // For example, with a variant value of 2, an item with VariantValue 1 is
                    // hidden (or read-only, if it is a Write item), and one with VariantValue 2 is
                    // shown.
                    var visible = dataAccessValue.Equals(accessItem.VariantValue);

                    if (accessItem.Type == UIViewDataAccessItemType.Write)
                    {
                        controlsReadOnly[control] = !visible || readOnly;
                    }
                    else if (m_controlManager.GetIsVisible(control) != visible)
                    {
                        // Each parent is suspended once, because the HashSet Add returns false for
                        // repeats. During initialisation nothing is suspended here, since the
                        // container is already suspended.
                        if (suppressLayout && layoutToResume.Add(control.Parent))
                            control.Parent.SuspendLayout();

                        m_controlManager.SetIsVisible(control, visible);
                    }
                }
            }

            foreach (var databinding in View.DataBindings)
            {
                // Labels and bindings with no effect on their control are ignored, as is a control
                // already set read-only by a mismatched Write item.
                if (databinding.HasAffectOnControl && !controlsReadOnly.TryGetValueDefault(databinding.Control) && !(databinding.Control is Label))
                {
                    var ro = readOnly;

                    if (!readOnly && databinding.RelatedProperty == databinding.SourceMember.MemberName)
                    {
                        // Used only when the binding targets the related property directly and the
                        // section is editable.
                        var md = View.ModelDescriptor.GetProperty(databinding.RelatedProperty);

                        //Sprawdzenie czy Enumerable i IsReadOnly=true
                        if (md != null)
                        {
                            //Tylko IsReadOnly
                            if ((md.PropertyType == typeof(string) || !typeof(System.Collections.IEnumerable).IsAssignableFrom(md.PropertyType)) && !(databinding.Control is DynamicView))
                                ro = md.IsReadOnly;
                            else //Jeżeli kolekcja jest ReadOnly to kontrolka ma mieć eneable = true
                                continue;
                        }
                    }

                    // Non-collection and string properties take the property's IsReadOnly.
                    // Collection properties and DynamicView controls skip to the next binding and
                    // are left unchanged.
                    controlsReadOnly[databinding.Control] = ro;
                }
            }

            foreach (var crow in controlsReadOnly)
                ((Control)crow.Key).SetControlReadOnly(crow.Value);

            // Layouts are resumed ordered by GetControlLevel.
            foreach (var c in layoutToResume.OrderBy(m_controlManager.GetControlLevel))
                c.ResumeLayout();
        }

        private void RefreshBottomMenu()
        {
            foreach (var ab in View.ActionBindings)
            {
                if (ab.IsSpecialAction)
                {
                    //Be-Nadzwyczajna obsługa Functions, na innych to nie przejdzie!
                    if (ab.ActionName == "@Functions")
                        m_controlManager.SetIsVisible(ab.Control, ViewContext.State.CommandStatusManager.AnyVisibleInContextMenu);
                }
                else if (ab.ActionStatusToControlStatus)
                {
                    // A missing command falls back to UnavailableHiddenStatus, so its control is
                    // disabled and hidden.
                    var cmd = Manager.GetCommand(this, ab.ActionName, true);
                    var cmdStatus = cmd?.Status ?? UICommandStatus.UnavailableHiddenStatus;
                    m_controlManager.SetIsEnabled(ab.Control, cmdStatus.Available);
                    m_controlManager.SetIsVisible(ab.Control, cmdStatus.Visible);

                    // Button-like controls keep an image they already have. Their text follows the
                    // command's display name unless they show only an image.
                    var buttonControl = ab.Control as ELMEVEX.UI.Desktop.Controls.Common.IButtonControl;
                    if (cmd != null && buttonControl != null)
                    {
                        if (buttonControl.Image == null)
                            buttonControl.Image = cmd.Command.GetImage(16, null) as System.Drawing.Image;

                        if (!buttonControl.ImageOnly)
                            buttonControl.Text = cmd.Command.GetDisplayName(cmd.Parameter);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only for models that implement IViewModelWithLayoutState and return a settings
        /// container. Saved layouts are restored, and each control's later layout changes are
        /// written back.
        /// </summary>
        private void ApplyLayoutAndAttachEvents()
        {
            var viewModelWithLayouts = ViewContext.Model as IViewModelWithLayoutState;

            if (viewModelWithLayouts == null)
                return;

            LayoutRestoreSettingsContext = viewModelWithLayouts.GetLayoutStateContainer();

            if (LayoutRestoreSettingsContext == null)
                return;

            foreach (var controlWithLayout in View.ControlsWithLayoutsStates)
            {
                var layoutInfo = LayoutRestoreSettingsContext[controlWithLayout.LayoutStateKey] as string;
                if (!string.IsNullOrEmpty(layoutInfo))
                    StreamHelper.RestoreFromString(x => controlWithLayout.Control.RestoreLayout(x), layoutInfo);

                controlWithLayout.Control.LayoutChanged += ControlWithLayout_LayoutChanged;
            }
        }

        /// <summary>
        /// Must run while View is still the old view, so its controls can be unsubscribed. Does
        /// nothing when no settings context was attached.
        /// </summary>
        private void DetachLayoutEvents()
        {
            if (LayoutRestoreSettingsContext == null)
                return;

            foreach (var controlWithLayout in View.ControlsWithLayoutsStates)
            {
                controlWithLayout.Control.LayoutChanged -= ControlWithLayout_LayoutChanged;
            }

            LayoutRestoreSettingsContext = null;
        }

        /// <summary>
        /// Matches the sender to its layout entry and saves its serialised layout under that
        /// entry's key.
        /// </summary>
        private void ControlWithLayout_LayoutChanged(object sender, EventArgs e)
        {
            if (LayoutRestoreSettingsContext == null)
                return;

            var controlWithLayout = View.ControlsWithLayoutsStates.FirstOrDefault(x => x.Control == sender);
            if (controlWithLayout == null)
                return;

            LayoutRestoreSettingsContext[controlWithLayout.LayoutStateKey] = StreamHelper.SaveToString(controlWithLayout.Control.SaveLayout);
        }

        #region IDisposable

        /// <summary>
        /// Throws when called twice. Unsubscribes from the model and the controls and disposes the
        /// children, then nulls the references, which makes IsDisposed true. The content control
        /// stays in the container.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("DynamicViewSection");

            if (_viewContext != null)
            {
                DetachModelPropertyChangedEvent();
                _viewContext = null;
            }

            if (_view != null)
            {
                DetachControlsPropertyChangedEvent();
                UnregisterControlsBindings();
                UnregisterControlsEvents();
                UnregisterSections();
                _view = null;
            }

            _container = null;
            _manager = null;
            _parent = null;
        }

        #endregion

        #region Validation

        /// <summary>
        /// An IValidatable model is validated; any other model gives an empty state. Assigning the
        /// result repaints the controls when it differs. Only the logical root reports the first
        /// non-empty error message through the manager, so nested sections do not show duplicate
        /// messages.
        /// </summary>
        internal ModelState Validate()
        {
            ModelState = ViewContext?.Model is IValidatable ? ((IValidatable)ViewContext.Model).Validate() : ModelState.Empty;

            if (ModelState.State == DataStateType.Error && IsLogicalRoot)
            {
                var message = ModelState.DataStates.Where(x => x.State == DataStateType.Error).Select(x => x.Message).FirstOrDefault(x => !string.IsNullOrEmpty(x));
                ((IMessageHandler)Manager).HandleMessage(this, DataStateType.Error, message ?? string.Empty, "Wprowadzone dane są nieprawidłowe:");
            }

            return ModelState;
        }

        #endregion

        #region ModelState

        /// <summary>
        /// Lazily created warning tooltip that shows validation messages for marked controls.
        /// </summary>
        private ToolTip ToolTip
        {
            get
            {
                if (_toolTip == null)
                {
                    _toolTip = new DynamicToolTip();
                    _toolTip.AutomaticDelay = 100;
                    _toolTip.AutoPopDelay = 10000;
                    _toolTip.InitialDelay = 100;
                    _toolTip.ReshowDelay = 20;
                    _toolTip.ToolTipIcon = ToolTipIcon.Warning;
                    _toolTip.ShowAlways = true;
                }

                return _toolTip;
            }
        }

        /// <summary>
        /// Lazily created informational tooltip. Its real text is produced in the Popup handler
        /// each time it opens.
        /// </summary>
        private ToolTip ToolTipInfo
        {
            get
            {
                if (_toolTipInfo == null)
                {
                    _toolTipInfo = new DynamicToolTip();
                    _toolTipInfo.AutomaticDelay = 100;
                    _toolTipInfo.AutoPopDelay = 10000;
                    _toolTipInfo.InitialDelay = 100;
                    _toolTipInfo.ReshowDelay = 20;
                    _toolTipInfo.ToolTipIcon = ToolTipIcon.None;
                    _toolTipInfo.ShowAlways = true;
                    _toolTipInfo.Popup += ToolTipInfo_Popup;
                }

                return _toolTipInfo;
            }
        }

        /// <summary>
        /// A single space registers each control, so that Popup fires for it. Framed controls
        /// register their inner content, because that is the control the mouse hovers.
        /// </summary>
        private void RegisterToolTips()
        {
            //Trik, żeby przy niektórych kontrolkach pojawiał się ToolTipInfo, niestety i tak nie wszędzie to działa
            foreach (var dataToolTip in View.ToolTips)
            {
                var c = (Control)dataToolTip.Control;

                if (c is IFramedContentControl)
                    c = (Control)((IFramedContentControl)c).Content;

                ToolTipInfo.SetToolTip(c, " ");
            }
        }

        private void UnregisterToolTips()
        {
            ToolTipInfo.RemoveAll();
        }

        /// <summary>
        /// Finds the tooltip entry for the hovered control. If none matches, it walks up at most
        /// three ancestors, starting at the parent, to find a framed wrapper, whose Content was the
        /// control registered. The text is the static Text or the model value of TextMember.
        /// </summary>
        private void ToolTipInfo_Popup(object sender, PopupEventArgs e)
        {
            var dataToolTip = View.ToolTips.FirstOrDefault(x => x.Control == e.AssociatedControl);

            if (dataToolTip == null)
            {
                var parent = e.AssociatedControl.Parent.GetRecursive(x => x.Parent).Take(3).OfType<IFramedContentControl>().FirstOrDefault();

                if (parent != null)
                    dataToolTip = View.ToolTips.FirstOrDefault(x => x.Control == parent);
            }

            if (dataToolTip != null)
            {
                var text = dataToolTip.Text;

                var model = ViewContext?.Model;
                if (model != null && dataToolTip.TextMember != null)
                {
                    // A non-null value with a display provider uses its description, falling back
                    // to its name. Otherwise ToString is used, and a null value gives no text.
                    var dataValue = dataToolTip.TextMember.Getter(model);
                    if (dataValue != null && dataToolTip.DisplayProvider != null)
                        text = dataToolTip.DisplayProvider.GetDescription(dataValue) ?? dataToolTip.DisplayProvider.GetName(dataValue);
                    else
                        text = dataValue?.ToString();
                }

                ToolTipInfo.SetToolTip(e.AssociatedControl, text);
            }
        }


        /// <summary>
        /// Rebuilds the informational tooltips and clears all warnings. For each binding that
        /// affects a control, it collects the model states on this model that name the binding's
        /// RelatedProperty, together with their child states, and paints the control and its
        /// presenter ancestors. Controls marked last time but not now are reset to empty.
        /// </summary>
        private void RefreshViewState()
        {
            var oldMarkedControls = m_markedControls;
            var markedControls = m_markedControls = new List<object>();

            //Aktualizacja ToolTip'pów
            UnregisterToolTips();
            RegisterToolTips();

            ToolTip.RemoveAll();

            if (ModelState != null && (ModelState.State != 0 || ModelState.DataStates.Any())) //Jeżeli model akutalnie nie posiada żadnego ModelState'u to oszczędzamy zasoby nie przechodząc w tryb iterowania
            {
                foreach (var b in View.DataBindings.Where(x => x.HasAffectOnControl))
                {
                    var c = (Control)b.Control;
                    var m = ViewContext.Model;
                    var dm = b.RelatedProperty;

                    List<IDataState> states = null;

                    foreach (var s in ModelState.DataStates)
                    {
                        if (m == s.Data)
                        {
                            if (s.DataMembers.Any(x => x == dm))
                            {
                                if (states == null)
                                    states = new List<IDataState>();

                                states.Add(s);
                            }
                        }
                    }

                    if (states != null)
                    {
                        // The count is taken before the loop, so child states appended inside it
                        // are not expanded again. With two direct states, only indices 0 and 1 are
                        // expanded.
                        var statesCount = states.Count;

                        for (int i = 0; i < statesCount; i++)
                        {
                            states.AddRange(ModelState.GetChildStates(states[i]));
                        }

                        var contrModelState = new ModelState(states);

                        var ctrlToolTip = c;
                        if (c is IFramedContentControl)
                            ctrlToolTip = (Control)((IFramedContentControl)c).Content;

                        // Tag stores the control's own state.
                        c.Tag = contrModelState;
                        SetModelState(c, contrModelState);
                        // The informational tooltip is cleared on a marked control, so only the
                        // warning tooltip shows there.
                        ToolTipInfo.SetToolTip(ctrlToolTip, null);

                        // At most three states that carry a message go into the warning text.
                        var description = new ModelState(contrModelState.DataStates.Where(x => !string.IsNullOrWhiteSpace(x.Message)).Take(3)).GetDescription();

                        ToolTip.SetToolTip(ctrlToolTip, description);
                    }
                }
            }

            //Odznaczenie kontrolek które nie uczestniczyły w markowaniu
            foreach (var c in markedControls)
                oldMarkedControls.Remove(c);

            // Controls still in the old list were marked before but not in this pass, so they are
            // reset to an empty state.
            foreach (var c in oldMarkedControls.Cast<Control>())
            {
                if (c is IModelStatePresenter)
                    ((IModelStatePresenter)c).ModelState = ModelState.Empty;
                else
                    SetStyleForDataState(c, ModelState.Empty);
            }
        }

        /// <summary>
        /// Paints the control through its presenter or its background colour, then pushes the same
        /// state to each presenter ancestor up to, but not including, View.Content. Every control
        /// that changes is recorded for the next refresh.
        /// </summary>
        private void SetModelState(Control control, ModelState modelState)
        {
            if (control is IModelStatePresenter)
            {
                ((IModelStatePresenter)control).ModelState = modelState;

                m_markedControls.Add(control);
            }
            else if (SetStyleForDataState(control, modelState))
            {
                m_markedControls.Add(control);
            }

            control = control.Parent;

            while (control != null && control != View.Content)
            {
                if (control is IModelStatePresenter)
                {
                    ((IModelStatePresenter)control).ModelState = modelState;

                    m_markedControls.Add(control);
                }

                control = control.Parent;
            }
        }

        /// <summary>
        /// ContainerControls are left unstyled and return false, so they are not recorded. Any
        /// other control returns true, even for an unlisted state, where its colour is left as it
        /// is.
        /// </summary>
        private static bool SetStyleForDataState(Control ctrl, ModelState modelState)
        {
            if (ctrl is ContainerControl)
                return false;

            switch (modelState?.State ?? DataStateType.None)
            {
                case DataStateType.None:
                    // With no state, enabled controls turn white and disabled ones light grey.
                    ctrl.BackColor = ctrl.Enabled ? System.Drawing.Color.White : System.Drawing.Color.FromArgb(240, 240, 240);
                    break;
                case DataStateType.Error:
                    ctrl.BackColor = System.Drawing.Color.FromArgb(255, 230, 230);
                    break;
                case DataStateType.Warning:
                    ctrl.BackColor = System.Drawing.Color.FromArgb(252, 255, 230);
                    break;
                case DataStateType.Information:
                    ctrl.BackColor = System.Drawing.Color.FromArgb(230, 245, 255);
                    break;
                default:
                    break;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Opens the context menu at the mouse cursor. Nothing appears when there are no commands.
        /// </summary>
        internal void ShowContextMenu()
        {
            var p = System.Windows.Forms.Cursor.Position;
            var menu = CreateContextMenu();
            if (menu != null)
                menu.Show(p);
        }

        /// <summary>
        /// Opens the context menu just below the given control's bottom edge.
        /// </summary>
        private void ShowContextMenu(Control control, System.Drawing.Point p)
        {
            var menu = CreateContextMenu();
            if (menu != null)
                menu.Show(control, 0, control.Height);
        }

        /// <summary>
        /// Collects the commands whose destination is the context menu and whose status is visible,
        /// and gives each one the model, this section, its status and its first shortcut. Returns
        /// null when none apply, so the callers show nothing. Chosen items run through
        /// Manager.ExecuteCommand.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip CreateContextMenu()
        {
            var viewContext = ViewContext;

            if (viewContext == null)
                return null;

            var cm = viewContext.Descriptor.Commands;
            var cmStatuses = viewContext.State.CommandStatusManager;
            var cmds = cm.Commands.Where(x => cmStatuses.GetCommandDestination(x.Name) == UICommandDestination.ContextMenu && cmStatuses[x.Name].Visible).ToList();

            if (cmds.Count == 0)
                return null;

            var cmg = new ContextMenuGenerator
                      {
                          CommandExecutor = x => Manager.ExecuteCommand(this, x)
                      };
            cmg.Fill(cmds.Select(x => new UICommandContext(x, viewContext.Model, this, cmStatuses[x.Name], cm.GetCommandShortcuts(x).FirstOrDefault())));

            return cmg.Generate();
        }

        /// <summary>
        /// Hands the link to the manager, with this section as its context.
        /// </summary>
        public void ExecuteLink(object link)
        {
            Manager.ExecuteLink(this, link);
        }

        #region Nested type: ActionDelegateWraper

        /// <summary>
        /// Target of the delegates built by reflection. One instance is created for each action
        /// binding, holding the section and the binding.
        /// </summary>
        private class ActionDelegateWraper
        {
            private readonly DynamicViewSection m_owner;
            private readonly UIViewActionBinding m_actionBinding;

            public ActionDelegateWraper(DynamicViewSection owner, UIViewActionBinding actionBinding)
            {
                m_owner = owner;
                m_actionBinding = actionBinding;
            }

            // ReSharper disable once UnusedMember.Global
            public void ExecuteAction<T>(object sender, T e) where T : EventArgs
            {
                // "@Link" takes the label's LinkValue, mapped through its LinkProvider when
                // present. "@ContextMenu" reacts to mouse events only for the right button, while
                // "@Functions" reacts to any button. Events without mouse data open the menu at
                // the cursor. Other special names fall through to the command lookup.
                if (m_actionBinding.IsSpecialAction)
                {
                    //Nadzwyczajne akcje do obsłużenia specjalnych Linków i Menu Kontekstowego
                    switch (m_actionBinding.ActionName)
                    {
                        case "@Link":
                            {
                                var label = sender as ILabelControl;
                                if (label != null)
                                {
                                    var linkValue = label.LinkValue;
                                    if (label.LinkProvider != null)
                                        linkValue = label.LinkProvider.GetLinkData(linkValue);

                                    m_owner.Manager.ExecuteLink(m_owner, linkValue);
                                }
                            }
                            return;
                        case "@ContextMenu":
                        case "@Functions":
                            {
                                var me = e as MouseEventArgs;
                                if (me != null)
                                {
                                    // A Button gets the menu below itself; any other sender gets
                                    // it at the cursor.
                                    if (me.Button == MouseButtons.Right || m_actionBinding.ActionName == "@Functions")
                                    {
                                        var button = sender as System.Windows.Forms.Button;

                                        if (button != null)
                                            m_owner.ShowContextMenu(button, new System.Drawing.Point(button.Height));
                                        else
                                            m_owner.ShowContextMenu();
                                    }
                                }
                                else
                                    m_owner.ShowContextMenu();
                            }
                            return;

                        case "@Ok":
                            m_owner.Manager.ExecuteOk(true);
                            return;
                        case "@Cancel":
                            m_owner.Manager.ExecuteCancel();
                            return;
                        case "@Apply":
                            m_owner.Manager.ExecuteApply(true);
                            return;
                    }
                }

                // An ordinary action runs the named command. When the manager finds no such
                // command, nothing happens.
                var c = m_owner.Manager.GetCommand(m_owner, m_actionBinding.ActionName, true);
                if (c != null)
                    m_owner.Manager.ExecuteCommand(m_owner, c);
            }
        }

        #endregion

        #region Nested type: ControlDataBinding

        /// <summary>
        /// Pairs a view binding with its section. Each instance is the target of its own change
        /// handler, so the section knows which binding fired.
        /// </summary>
        private class ControlDataBinding
        {
            public DynamicViewSection Owner { get; internal set; }
            public UIViewDataBinding Binding { get; set; }

            internal void RegisterControlDataChanged()
            {
                Binding.TargetMember.AddValueChanged(Binding.Control, Control_PropertyChanged);
            }

            internal void UnregisterControlDataChanged()
            {
                Binding.TargetMember.RemoveValueChanged(Binding.Control, Control_PropertyChanged);
            }

            private void Control_PropertyChanged(object sender, EventArgs e)
            {
                Owner.OnControlValueChanged(this);
            }

            /// <summary>
            /// Gives the binding's text followed by the control's type name in parentheses, for
            /// example "(TextBox)".
            /// </summary>
            public override string ToString()
            {
                return String.Format("{0} ({1})", Binding, Binding.Control.GetType().Name);
            }
        }

        #endregion
    }
}
