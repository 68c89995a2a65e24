/*
 * Takes a named system mutex so that one holder at a time, within the session or across the
 * machine, gets HasHandle true. The name comes from a caller string or the assembly's
 * GuidAttribute, optionally joined to a context, and sits in braces after a Local or Global
 * prefix. The constructor opens access to everyone and then waits for ownership; Dispose releases
 * the mutex only if ownership was gained.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace ELMEVEX.Threading
{
    public class ApplicationMutex : IDisposable
    {
        private readonly bool m_hasHandle;
        private readonly Mutex m_mutex;

        public bool HasHandle => m_hasHandle;

        /// <summary>
        /// Uses the entry assembly's GUID and a 1 ms wait.
        /// </summary>
        public ApplicationMutex(ApplicationMutexInstanceLevel level)
            : this(Assembly.GetEntryAssembly(), level, 1)
        {
        }
        public ApplicationMutex(Assembly mainAssembly, ApplicationMutexInstanceLevel level)
            : this(mainAssembly, level, 1)
        {
        }
        public ApplicationMutex(Assembly mainAssembly, ApplicationMutexInstanceLevel level, int millisecondsTimeout)
            : this(GetAssemblyGuid(mainAssembly), level, millisecondsTimeout)
        {
        }
        public ApplicationMutex(Assembly mainAssembly, string mainContext, ApplicationMutexInstanceLevel level)
            : this(mainAssembly, mainContext, level, 1)
        {
        }
        public ApplicationMutex(Assembly mainAssembly, string mainContext, ApplicationMutexInstanceLevel level, int millisecondsTimeout)
            : this(GetAssemblyGuid(mainAssembly) + "_" + mainContext, level, millisecondsTimeout)
        {
        }
        public ApplicationMutex(string mutextId, ApplicationMutexInstanceLevel level)
            : this(mutextId, level, 1)
        {
        }
        public ApplicationMutex(string mutextId, ApplicationMutexInstanceLevel level, int millisecondsTimeout)
        {
            string mutexPrefix;
            switch (level)
            {
                case ApplicationMutexInstanceLevel.Local:
                    mutexPrefix = "Local";
                    break;
                case ApplicationMutexInstanceLevel.Global:
                    mutexPrefix = "Global";
                    break;
                default:
                    throw new NotSupportedException("SingleApplicationInstanceLevel=" + level);
            }
            // Id "abc" at Global level gives the name Global\{abc}, because doubled braces in the
            // format string are literal braces.
            string mutexName = $@"{mutexPrefix}\{{{mutextId}}}";

            // The mutex is opened without initial ownership whether or not it already exists;
            // ownership comes only from the wait below.
            m_mutex = new Mutex(false, mutexName);

            // Full control for the world SID lets processes under any account open the same mutex.
            MutexAccessRule permissions = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.FullControl, AccessControlType.Allow);
            MutexSecurity mutexAccess = new MutexSecurity();
            mutexAccess.AddAccessRule(permissions);
            m_mutex.SetAccessControl(mutexAccess);
            try
            {
                // A zero or negative timeout waits without limit. The default 1 ms wait returns
                // false almost at once when another holder exists.
                if (millisecondsTimeout <= 0)
                {
                    m_hasHandle = m_mutex.WaitOne(-1, false);
                }
                else
                {
                    m_hasHandle = m_mutex.WaitOne(millisecondsTimeout, false);
                }
            }
            catch (AbandonedMutexException)
            {
                m_hasHandle = true;
            }
        }
        #region IDisposable Members

        public void Dispose()
        {
            if (m_mutex != null)
            {
                // ReleaseMutex must run on the thread that acquired the mutex.
                if (m_hasHandle)
                    m_mutex.ReleaseMutex();
                m_mutex.Dispose();
            }
        }

        #endregion

        private static string GetAssemblyGuid(Assembly mainAssembly)
        {
            // An assembly without a GuidAttribute makes GetValue(0) throw on the empty array.
            return ((GuidAttribute)mainAssembly.GetCustomAttributes(typeof(GuidAttribute), false).GetValue(0)).Value.ToString();
        }
    }
}
