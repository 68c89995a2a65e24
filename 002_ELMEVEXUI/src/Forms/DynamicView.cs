/*
 * Hosts a model-driven view inside a WinForms panel. Rendering, read-only state, link resolution
 * and model state are handed to a DynamicViewManager created in the constructor. The view context
 * pairs a model with a controller and is either set whole or built on demand from the obsolete
 * DataContext and ViewController fields. It reaches Manager.Root.ViewContext only once lazy
 * creation is switched off: OnCreateControl switches it off, OnHandleCreated pushes the context
 * again after a handle is recreated, and OnHandleDestroyed clears it from the root. Command keys
 * go through window helper processing both before and after the panel's own handling.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using ELMEVEX.UI.Design.Views;
using ELMEVEX.UI.Forms.Helpers;
using ELMEVEX.UI.Forms.Controls;
using ELMEVEX.UI.Design;
using ELMEVEX.Data;
using ELMEVEX.ComponentModel;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Desktop.Controls.Views;
using ELMEVEX.UI.Desktop.Controls;

namespace ELMEVEX.UI.Forms
{
    /// <summary>
    /// Represents a dynamic model view.
    /// </summary>
    public class DynamicView : Panel, IModelStatePresenter, IDynamicViewControl, IControl, IDynamicViewContainer
    {
        private IControlLayout _layout;

        IControlLayout IControl.Layout
        {
            // The layout object is created on first access and reused on every later read.
            get { return _layout ?? (_layout = new ControlLayout(this)); }
        }

        public bool ReadOnly
        {
            get { return Manager.Root.ReadOnly; }
            set { Manager.Root.ReadOnly = value; }
        }

        public ILinkResolver LinkResolver
        {
            get { return Manager.LinkResolver; }
            set { Manager.LinkResolver = value; }
        }

        public bool? CreateHeader { get; set; }

        public bool? CreateFooter { get; set; }

        public bool PartialView { get; set; }

        public IDynamicViewContainer ParentContainer
        {
            get
            {
                // The walk starts at Parent, so the view itself is never returned even though it
                // implements IDynamicViewContainer. The result is the nearest enclosing container,
                // or null when no ancestor implements the interface.
                for (Control current = Parent; current != null; current = current.Parent)
                {
                    if (current is IDynamicViewContainer)
                    {
                        return (IDynamicViewContainer) current;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Specifies whether view styles will be applied. Default is true.
        /// </summary>
        public bool ApplyStyles { get; set; } = true;

        public DynamicView()
        { 
            Manager = new DynamicViewManager(this);
        }

        /// <summary>
        /// Static, so it affects every DynamicView whose handle is created after it changes,
        /// because CreateParams is read when a handle is created.
        /// </summary>
        public static bool WpfCompatibilityMode { get; set; } = true;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;

                if (!WpfCompatibilityMode)
                {
                    createParams.ExStyle |= 0x02000000;     //WS_EX_COMPOSITED
                }

                return createParams;
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // A recreated handle gets the current context back once lazy creation is off.
            if (!LazyViewCreation)
            {
                Manager.Root.ViewContext = ViewContext;
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            // The root keeps no context while the window has no handle. OnHandleCreated restores
            // it when lazy creation is off.
            Manager.Root.ViewContext = null;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The three stages run in a fixed order: the helper's pre-processing, then the panel's
            // base handling, then the helper's post-processing. The first stage that returns true
            // consumes the key, and the later stages never see it.
            if (DynamicWindowHelper.ProcessWindowCmdKey(this, Manager, keyData))
            {
                return true;
            }
            else if (base.ProcessCmdKey(ref msg, keyData))
            {
                return true;
            }
            else if (DynamicWindowHelper.ProcessWindowCmdKeyAfter(this, Manager, keyData))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            if (e.Button == MouseButtons.Right)
            {
                Manager.Root.ShowContextMenu();
            }
        }

        object m_viewController;

        [Obsolete("Please use ViewContext instead.")]
        public object ViewController
        {
            get
            {
                return m_viewController;
            }
            set
            {
                // A new controller drops the cached context so the next ViewContext read rebuilds
                // it with this controller. Assigning the same reference does nothing.
                if (ViewController != value)
                {
                    m_viewController = value;
                    ResetViewContext(null);
                }
            }
        }

        object m_dataContext;

        [Obsolete("Please use ViewContext instead.")]
        public object DataContext
        {
            get
            {
                return m_dataContext;
            }
            set
            {
                // Changing the model likewise drops the cached context, and the controller is
                // resolved again on the next read.
                if (DataContext != value)
                {
                    m_dataContext = value;
                    ResetViewContext(null);
                }
            }
        }

        UIViewDataContext m_viewContext;

        public UIViewDataContext ViewContext
        {
            get
            {
                // With no data context the cache stays null, so the build is retried on every read
                // until a model is supplied.
                if (m_viewContext == null)
                {
                    var dataContext = m_dataContext;

                    if (dataContext == null)
                    {
                        m_viewContext = null;
                    }
                    else
                    {
                        // The controller is resolved in this order: the explicit controller, then
                        // the model's default controller from UIModelDescriptor, then the
                        // controller of the first container yielded by following ParentContainer
                        // links from this view's ParentContainer.
                        var controller = m_viewController
                                      ?? UIModelDescriptor.GetDefaultController(dataContext)
                                      ?? ParentContainer.GetRecursive(x => x.ParentContainer)
                                         .Select(x => x.Manager.Root.ViewContext?.Controller).FirstOrDefault();

                        m_viewContext = new UIViewDataContext(dataContext, controller);
                    }
                }

                return m_viewContext;
            }
            set
            {
                // Casting to object makes this a reference comparison, so any overloaded equality
                // on UIViewDataContext is bypassed.
                if ((object)m_viewContext != value)
                {
                    ResetViewContext(value);
                }
            }
        }

        public ModelState ModelState
        {
            // Reads never return null: a missing root model state is reported as ModelState.Empty.
            get { return Manager.Root.ModelState ?? ModelState.Empty; }
            set { Manager.Root.ModelState = value; }
        }

        public DynamicViewManager Manager { get; private set; }

        bool _lazyViewCreation = true;
        public bool LazyViewCreation
        {
            get
            {
                return _lazyViewCreation;
            }
            set
            {
                if (_lazyViewCreation != value)
                {
                    _lazyViewCreation = value;

                    // Turning lazy creation off pushes the context to the root immediately.
                    // Reading ViewContext here also runs any pending on-demand build. Turning lazy
                    // creation back on leaves the root as it is.
                    if (!value)
                    {
                        if ((object)Manager.Root.ViewContext != ViewContext)
                        {
                            Manager.Root.ViewContext = ViewContext;
                        }
                    }
                }
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // First control creation ends lazy mode. The setter only acts on a change, so later
            // calls do nothing.
            LazyViewCreation = false;
        }

        /// <summary>
        /// Stores the given context, or null to force a rebuild on the next read. A non-null
        /// context also overwrites the model and controller fields, so the obsolete properties
        /// report its parts. When not lazy, the root receives ViewContext; after a null argument
        /// this rebuilds the context at once from the remaining fields.
        /// </summary>
        private void ResetViewContext(UIViewDataContext newViewContext)
        {
            m_viewContext = newViewContext;

            if (newViewContext != null)
            {
                m_dataContext = newViewContext.Model;
                m_viewController = newViewContext.Controller;
            }

            if (!LazyViewCreation)
            {
                Manager.Root.ViewContext = ViewContext;
            }
        }

        object IControl.Tag
        {
            get { return Tag; }
            set { Tag = value; }
        }
    }
}
