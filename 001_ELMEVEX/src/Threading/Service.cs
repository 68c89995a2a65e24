/*
 * Base for named background tasks that enter a process-wide registry when constructed and leave it
 * when disposed. Names must be unique. One lock guards the registry, and the static ServiceCreated
 * and ServiceRemoved events fire outside it with the service as sender.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ELMEVEX.Threading
{
    public abstract class Service : SmartTaskBase
    {
        #region Public Events

        public static event EventHandler ServiceCreated;
        public static event EventHandler ServiceRemoved;

        #endregion

        #region Static Fields

        private static readonly object s_servicesLocker = new object();
        private static readonly List<Service> s_services = new List<Service>();

        #endregion

        #region Static Properties

        public static Service[] Services
        {
            get
            {
                lock (s_servicesLocker)
                {
                    // Returns a copy so callers can iterate without holding the lock.
                    return s_services.ToArray(); ;
                }
            }
        }

        #endregion

        #region Fields

        private readonly string _name;

        #endregion

        #region Public Properties

        public string Name => _name;
        public virtual string Description => _name;
        public virtual Image Icon => null;

        #endregion

        #region Ctor

        public Service(string name)
        {
            Utils.Guard.ArgumentIsNotNullOrEmpty(name, "name");

            _name = name;

            lock (s_servicesLocker)
            {
                // Services takes the same lock again, which Monitor allows on one thread; a
                // duplicate name throws before anything is added.
                if (Services.Any(x => x.Name == name))
                    throw new Exception($"Service '{name}' is already registered.");
                s_services.Add(this);
            }

            // Raised from the base constructor, so derived constructors have not run yet when
            // handlers see the service.
            ServiceCreated?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Settings

        public virtual bool SupportSettings => false;

        public virtual void ShowSettingsDialog()
        {
        }

        #endregion

        #region Dispose

        internal protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            bool raised = false;

            lock (s_servicesLocker)
            {
                // Remove succeeds only once, so ServiceRemoved is raised once even if Dispose
                // repeats, while OnDispose runs on every call.
                if (s_services.Remove(this)) raised = true;
            }

            OnDispose();

            if (raised)
                ServiceRemoved?.Invoke(this, EventArgs.Empty);
        }
        protected virtual void OnDispose()
        {
        }

        #endregion
    }
}
