namespace ELMEVEX.UI
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Threading;
    using System.Windows.Forms;
    using ELMEVEX.Data;
    using ELMEVEX.Forms;
    using ELMEVEX.Threading;
    using ELMEVEX.UI.Attributes;
    using ELMEVEX.UI.Design.Views;
    using ELMEVEX.UI.Desktop;
    using ELMEVEX.UI.Desktop.Screens;
    using ELMEVEX.UI.Forms.Controls;
    using ELMEVEX.UI.Forms.Design;
    using ELMEVEX.UI.Forms.Windows;
    using ELMEVEX.Utils;

    /// <summary>
    /// UI class used to create all types of UI.
    /// </summary>
    public static class UIManager
    {
        /// <summary>
        /// Create a dynamic window based on the assigned model and a model configuration or controller if it exists.
        /// </summary>
        /// <returns>
        /// The dynamic window.
        /// </returns>
        public static IDynamicWindow CreateDynamicWindow()
        {
            // No model yet, so the window gets no view context; callers set one later.
            return new DynamicFormWindowProxy();
        }

        /// <summary>
        /// Create a dynamic window with the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>
        /// The dynamic window.
        /// </returns>
        public static IDynamicWindow CreateDynamicWindow(object model)
        {
            // Goes through the generic overload with a null commit action, so no controller is
            // created.
            return CreateDynamicWindow<object>(model, null);
        }

        /// <summary>
        /// Create a dynamic window with the specified model and controller.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="controller">The controller.</param>
        /// <returns>
        /// The dynamic window.
        /// </returns>
        public static IDynamicWindow CreateDynamicWindow(
            object model, object controller)
        {
            // The model is wrapped before it reaches the view context, so a plain string is shown
            // as a text preview rather than as a model with properties.
            return new DynamicFormWindowProxy
            {
                ViewContext = new UIViewDataContext(WrapModel(model), controller)
            };
        }

        /// <summary>
        /// Create a dynamic window with the specified model and commit action.
        /// </summary>
        /// <typeparam name="T">Type of model.</typeparam>
        /// <param name="model">The model.</param>
        /// <param name="commitAction">
        /// The action to commit when model is accepted.
        /// </param>
        /// <returns>
        /// The dynamic window.
        /// </returns>
        public static IDynamicWindow CreateDynamicWindow<T>(
            T model, Action<T> commitAction)
        {
            // A controller exists only when a commit action is given; otherwise the window has no
            // accept behaviour of its own.
            return CreateDynamicWindow(
                model,
                commitAction != null ? new SimpleController<T>(commitAction) : null);
        }

        /// <summary>
        /// Strings are the only models replaced; every other value, including null, is passed
        /// through unchanged.
        /// </summary>
        private static object WrapModel(object model)
        {
            if (model != null && model is string)
            {
                return new StringPreviewViewModel((string)model);
            }

            return model;
        }

        /// <summary>
        /// Create and show the progress window with specified title and action.
        /// </summary>
        /// <param name="title">The progress window title.</param>
        /// <param name="action">The action to run with progress window.</param>
        /// <returns>True for a completed action.</returns>
        public static bool ShowProgressWindow(string title, Action action)
        {
            // A single-step plan whose step carries the same title as the window.
            var plan = new ExecutionPlan(title);
            plan.Steps.Add(title, action);
            return ShowProgressWindow(plan);
        }

        /// <summary>
        /// Create and show the progress window with specified title and action.
        /// </summary>
        /// <param name="title">The progress window title.</param>
        /// <param name="action">The action to run with progress window.</param>
        /// <returns>True for a completed action.</returns>
        public static bool ShowProgressWindow(
            string title, Action<CancellationToken> action)
        {
            var plan = new ExecutionPlan(title);
            plan.Steps.Add(title, action);
            // The cancellable overload is the only shortcut that passes allowCancel as true,
            // because only this action receives a token it can watch.
            return ShowProgressWindow(plan, true);
        }

        /// <summary>
        /// Create and show the progress window with specified <see cref="ExecutionPlan"/>.
        /// </summary>
        /// <param name="plan">The executions plan.</param>
        /// <param name="allowCancel">
        /// True if the progress could be canceled by user;
        /// otherwise, false.
        /// </param>
        /// <returns>True for a completed action.</returns>
        public static bool ShowProgressWindow(
            ExecutionPlan plan, bool allowCancel = false)
        {
            Guard.ArgumentNotNull(plan, "plan");

            // When no progress screen type is registered, the plan still runs, but on the calling
            // thread and with no window or cancel option.
            var type = ControlDataTemplate.ExecutionPlanProgressScreenType;
            if (type != null)
            {
                // The screen is created per call and disposed once the dialog closes, even if
                // ShowDialog throws.
                using (var progressScreen = (IExecutionPlanProgressScreen)
                    Activator.CreateInstance(type))
                {
                    return ShowProgressWindow(progressScreen, plan, allowCancel);
                }
            }

            plan.Execute();
            return plan.Status == ExecutionStatus.Success;
        }

        /// <summary>
        /// Create and show the progress window with specified <see cref="ExecutionPlan"/>.
        /// </summary>
        /// <param name="progressScreen">The progress screen.</param>
        /// <param name="plan">The executions plan.</param>
        /// <param name="allowCancel">
        /// True if the progress could be canceled by user;
        /// otherwise, false.
        /// </param>
        /// <returns>True for a completed action.</returns>
        public static bool ShowProgressWindow(
            IExecutionPlanProgressScreen progressScreen,
            ExecutionPlan plan,
            bool allowCancel = false)
        {
            Guard.ArgumentNotNull(progressScreen, "progressScreen");
            Guard.ArgumentNotNull(plan, "plan");

            progressScreen.Plan = plan;
            progressScreen.AllowCancel = allowCancel;
            progressScreen.ShowDialog();
            // Any status other than Completed, such as a cancelled or failed plan, gives false.
            return plan.Status == ExecutionStatus.Success;
        }

        /// <summary>
        /// Show progress window.
        /// </summary>
        /// <param name="pe">The progress executor.</param>
        /// <param name="onCompleted">On completed event handler.</param>
        [Obsolete("Please use ExecutionPlan")]
        public static void ShowProgressWindow(
            ProgressExecutor pe,
            ProgressExecutorCompletedEventHandler onCompleted = null)
        {
            // A null context means an error from the executor is rethrown to the caller instead of
            // being shown in a message.
            ShowProgressWindow(null, pe, onCompleted);
        }

        /// <summary>
        /// Show progress window.
        /// </summary>
        /// <param name="context">The exception context.</param>
        /// <param name="pe">The progress executor.</param>
        /// <param name="onCompleted">On completed event handler.</param>
        [Obsolete("Please use ExecutionPlan")]
        public static void ShowProgressWindow(
            object context,
            ProgressExecutor pe,
            ProgressExecutorCompletedEventHandler onCompleted = null)
        {
            // Captured by the completion callback so the error can be rethrown on the caller's
            // thread after the modal loop ends.
            Exception exception = null;

            Form dialog = new Form();

            dialog.Icon = Navigator.DefaultIcon;
            dialog.MaximumSize = new System.Drawing.Size(250, 200);
            dialog.MinimumSize = new System.Drawing.Size(250, 200);
            dialog.MaximizeBox = false;
            dialog.StartPosition = FormStartPosition.CenterScreen;
            // With no control box the user cannot close the dialog; only the completion callback
            // closes it.
            dialog.ControlBox = false;
            dialog.BackColor = System.Drawing.Color.White;
            var control = new LoadingControl { Dock = DockStyle.Fill, Loading = true };

            dialog.Controls.Add(control);
            // Work starts on Load, so the dialog exists and its modal loop is running before the
            // background task can call Close.
            dialog.Load += (s, e) =>
            {
                pe.ExecuteOnBackground(
                    null,
                    false,
                    (es, ee) =>
                    {
                        // Close comes first so that the ShowDialog call below returns whatever the
                        // outcome is.
                        dialog.Close();
                        if (ee.Error != null)
                        {
                            // With no context the error is stored and onCompleted is skipped; the
                            // caller receives the exception instead.
                            if (context == null)
                            {
                                exception = ee.Error;
                                return;
                            }
                            else
                            {
                                // Context is never null here, so the message is shown against the
                                // given context and onCompleted still runs.
                                UserMessageHelper.ShowException(context ?? dialog, ee.Error);
                            }
                        }

                        if (onCompleted != null)
                        {
                            onCompleted(es, ee);
                        }
                    });
            };
            dialog.ShowDialog();

            if (exception != null)
            {
                // Rethrowing with throw exception resets the stack trace to this line.
                throw exception;
            }
        }

        /// <summary>
        /// Show exception.
        /// </summary>
        /// <param name="context">
        /// The context to help pick a ui context.
        /// </param>
        /// <param name="exception">The exception to show.</param>
        public static void ShowException(object context, Exception exception)
        {
            UserMessageHelper.ShowException(context, exception);
        }

        /// <summary>
        /// Show message.
        /// </summary>
        /// <param name="context">
        /// The context to help pick a ui context.
        /// </param>
        /// <param name="type">The state type.</param>
        /// <param name="messge">The message to show.</param>
        /// <param name="title">The message box title.</param>
        public static void ShowMessage(
            object context, DataStateType type, string messge, string title = null)
        {
            UserMessageHelper.ShowMessage(context, type, messge, title);
        }

        /// <summary>
        /// Show message.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="type">The type.</param>
        /// <param name="messge">The messge.</param>
        /// <param name="title">The title.</param>
        /// <param name="onlyOnSpecifiedContext">
        /// If set to <c>true</c> [only on specified context].
        /// </param>
        public static void ShowMessage(
            object context,
            DataStateType type,
            string messge,
            string title,
            bool onlyOnSpecifiedContext)
        {
            UserMessageHelper.ShowMessage(context, type, messge, title, onlyOnSpecifiedContext);
        }

        /// <summary>
        /// Adapts a typed commit action to the untyped controller interface used by dynamic
        /// windows.
        /// </summary>
        private class SimpleController<T> : IDynamicController
        {
            private readonly Action<T> m_commitAction;

            public SimpleController(Action<T> commitAction)
            {
                m_commitAction = commitAction;
            }

            void IDynamicController.OnAccept(object model)
            {
                // A model of another type, or null, is ignored silently rather than failing the
                // cast.
                if (m_commitAction != null && model is T)
                {
                    m_commitAction((T)model);
                }
            }

            void IDynamicController.OnClosing(object model)
            {
            }
        }

        /// <summary>
        /// Wraps a plain string so it can be shown through the dynamic window, with a single Ok
        /// menu item.
        /// </summary>
        [UIController]
        [UINavigationMenu("@Ok")]
        private class StringPreviewViewModel
        {
            /// <summary>
            /// Label hidden and the row set to fill, so the text fills the window as a multi-line
            /// view.
            /// </summary>
            [UILayout(0, RowSizeMode = SizeMode.Fill)]
            [UILabel(Show = false)]
            [UIString(UIStringType.Multiline, MinimumLineCount = 20)]
            public string Text { get; }

            public StringPreviewViewModel(string text)
            {
                Text = text;
            }

            /// <summary>
            /// Returns the text used as the window caption.
            /// </summary>
            public override string ToString()
            {
                return "Text Viewer";
            }
        }
    }
}
