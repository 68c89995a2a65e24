/*
 * Shows a modal error box for an exception and, on request, a tabbed details window whose layout
 * is declared by attributes on a private view model. HandleException builds an ExceptionBox, wires
 * its ShowDetails event to open the details window, and adds an extra link when a subclass
 * supplies one through CreateExceptionLink. The view model builds the message, stack trace and
 * system information texts on first read and caches them. Those texts come from a flattened,
 * numbered list of the exception and its inner exceptions, and the view model can copy or save a
 * combined report. A failure while showing either window is wrapped together with the original
 * exception and passed to a fallback handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic.Devices;
using ELMEVEX.IO;
using ELMEVEX.Net;
using ELMEVEX.Reflection;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Forms.Controls.Views;
using ELMEVEX.UI.Resources;
using ELMEVEX.Win32;
using CoreNames = ELMEVEX.Core.Resources.Names;

namespace ELMEVEX.UI.Utils {

    public class DetailedExceptionHandler : IExceptionHandler {

        private IExceptionHandler _backupHandler;

        private IExceptionHandler BackupHandler {
            // Created on first use and then reused, so the fallback exists only if some failure
            // path or view model actually needs it.
            get { return _backupHandler ?? (_backupHandler = new DefaultExceptionHandler()); }
        }

        protected virtual string DialogTitle {
            // Uses the entry assembly's product name, or the generic application-exception caption
            // when GetProductName returns null or empty.
            get { return DataHelper.FirstNotNullOrEmpty(new[] { GetProductName(), CoreNames.ApplicationException }); }
        }

        protected virtual string DetailsDialogTitle {
            get { return CoreNames.ApplicationException; }
        }

        protected virtual bool ShowObjectBrowsers {
            // Object browsers are shown only while a debugger is attached, unless a subclass
            // overrides this.
            get { return Debugger.IsAttached; }
        }

        protected virtual bool ShowExceptionCustomProperties {
            get { return true; }
        }

        /// <summary>
        /// Runs synchronously: ShowDialog blocks until the box closes, and the details window, if
        /// requested, opens from inside the ShowDetails handler before this method returns.
        /// </summary>
        public void HandleException(object context, Exception exception) {
            try {
                var box = new ExceptionBox(exception);
                box.Text = DialogTitle;
                // The box shows its details link only when this event has a subscriber at load
                // time, so this subscription must happen before ShowDialog.
                box.ShowDetails += (s, e) => {
                    try {
                        using (var window = UIManager.CreateDynamicWindow(new ExceptionViewModel(context, exception, BackupHandler, ShowObjectBrowsers, ShowExceptionCustomProperties))) {
                            window.ShowDialog();
                        }
                    } catch (Exception detailsException) {
                        // The details failure and the original exception are passed together, so
                        // the original error still reaches the fallback handler.
                        BackupHandler.HandleException(context, new AggregateException("Exception occurred while creating exception details dialog.", new[] { detailsException, exception }));
                    }
                };
                string linkText;
                EventHandler linkAction;
                // The link is shown only when the override returns true and also supplies
                // non-empty text and a non-null action.
                if (CreateExceptionLink(exception, out linkText, out linkAction) && !string.IsNullOrEmpty(linkText) && linkAction != null) {
                    box.LinkVisible = true;
                    box.LinkText = linkText;
                    box.LinkClicked += linkAction;
                }
                box.ShowDialog();
            } catch (Exception dialogException) {
                BackupHandler.HandleException(context, new AggregateException("Exception occurred while creating exception dialog.", new[] { dialogException, exception }));
            }
        }

        /// <summary>
        /// Hook for subclasses; the base version never offers a link.
        /// </summary>
        public virtual bool CreateExceptionLink(Exception exception, out string linkText, out EventHandler linkAction) {
            linkText = null;
            linkAction = null;
            return false;
        }

        /// <summary>
        /// Any failure reading the entry assembly's metadata yields null, which makes DialogTitle
        /// fall back to the generic caption.
        /// </summary>
        private string GetProductName() {
            try {
                return new AssemblyInfo(Assembly.GetEntryAssembly()).Product;
            } catch {
                return null;
            }
        }

        /// <summary>
        /// The navigation menu names SaveToFile and CopyToClipboard, which match the public methods
        /// below.
        /// </summary>
        [UIController]
        [UINavigationMenu(new[] { "SaveToFile", "CopyToClipboard", "@Ok" })]
        [UIDisplay(typeof(Names))]
        [UIView(HideGroupBorder = true)]
        private class ExceptionViewModel {

            private readonly IExceptionHandler BackupHandler;
            private readonly bool ShowBrowsers;
            private readonly bool ShowExceptionCustomProperties;
            private string _title;
            private string _message;
            private string _stackTrace;
            private string _systemInformation;

            [UIGroup("Tab", true)]
            [UILayout(0)]
            public string GeneralGroup {
                get { return Names.ExceptionViewModel_GeneralGroup; }
            }

            [UIGroup("Tab/GeneralGroup", true)]
            [UILayout(1, ColumnSpan = 2)]
            public string GeneralErrorGroup {
                get { return Names.ExceptionViewModel_GeneralErrorGroup; }
            }

            [UIGroup("Tab", true)]
            [UILayout(1)]
            public string StackTraceGroup {
                get { return Names.ExceptionViewModel_StackTraceGroup; }
            }

            [UIGroup("Tab", true)]
            [UILayout(2)]
            public string SystemInformationGroup {
                get { return Names.ExceptionViewModel_SystemInformationGroup; }
            }

            [UIGroup("Tab", true)]
            [UILayout(3)]
            public string ExceptionBrowserGroup {
                get { return Names.ExceptionViewModel_ExceptionBrowserGroup; }
            }

            // Returns the browser flag given to the constructor; the context counterpart also
            // requires a non-null Context.
            public bool ExceptionBrowserGroupCanRead {
                get { return ShowBrowsers; }
            }

            [UIGroup("Tab", true)]
            [UILayout(4)]
            public string ContextBrowserGroup {
                get { return Names.ExceptionViewModel_ContextBrowserGroup; }
            }

            public bool ContextBrowserGroupCanRead {
                get { return ShowBrowsers && Context != null; }
            }

            [UIGroup("GeneralGroup")]
            [UILayout(0, 0, ColumnSizeMode = SizeMode.Default)]
            [UIEditorSetting("RequiredSize", 54)]
            [UIEditorSetting("ShowBorder", false)]
            [UILabel(Show = false)]
            public Image Icon { get; }

            [UIGroup("GeneralGroup")]
            [UILayout(0, 1)]
            [UILabel(Show = false)]
            [UIEditorSetting("ShowBorder", false)]
            [UIStatic(UIStaticType.Title)]
            public string Title {
                // Built on first read and cached in the backing field; the same pattern applies to
                // Message, StackTrace and SystemInformation.
                get { return _title ?? (_title = GetTitleMessage()); }
            }

            [UIGroup("GeneralErrorGroup")]
            [UILayout(2, ColumnSpan = 2, RowSizeMode = SizeMode.Fill)]
            [UILabel(Show = false)]
            [UIString(UIStringType.Multiline, MinimumLineCount = 20)]
            public string Message {
                get { return _message ?? (_message = GetMessageString()); }
            }

            [UIGroup("StackTraceGroup")]
            [UILayout(0, RowSizeMode = SizeMode.Fill)]
            [UILabel(Show = false)]
            [UIString(UIStringType.Multiline, MinimumLineCount = 20)]
            public string StackTrace {
                get { return _stackTrace ?? (_stackTrace = GetStackTraceString()); }
            }

            [UIGroup("SystemInformationGroup")]
            [UILayout(0, RowSizeMode = SizeMode.Fill)]
            [UILabel(Show = false)]
            [UIString(UIStringType.Multiline, MinimumLineCount = 20)]
            public string SystemInformation {
                get { return _systemInformation ?? (_systemInformation = GetSystemInformation()); }
            }

            [UIGroup("ExceptionBrowserGroup")]
            [UILayout(0, RowSizeMode = SizeMode.Fill)]
            [UILabel(Show = false)]
            [UIEditor(typeof(ObjectBrowserControl))]
            public Exception Exception { get; set; }

            [UIGroup("ContextBrowserGroup")]
            [UILayout(0, RowSizeMode = SizeMode.Fill)]
            [UILabel(Show = false)]
            [UIEditor(typeof(ObjectBrowserControl))]
            public object Context { get; set; }

            // Captured once at construction, so the log file name and both timestamps in the
            // system information refer to the same moment.
            private readonly DateTime DateTime = DateTime.Now;

            public ExceptionViewModel(object context, Exception exception, IExceptionHandler backupHandler, bool showBrowsers, bool showExceptionCustomProperties) {
                Icon = Icons.error_32x32;
                Context = context;
                Exception = exception;
                BackupHandler = backupHandler;
                ShowBrowsers = showBrowsers;
                ShowExceptionCustomProperties = showExceptionCustomProperties;
            }

            // Any clipboard failure goes to the fallback handler with no context, so the details
            // window stays open.
            public void CopyToClipboard() {
                try {
                    Clipboard.SetText(GetFullExpectionInfoString());
                } catch (Exception ex) {
                    BackupHandler.HandleException(null, ex);
                }
            }

            public void SaveToFile() {
                try {
                    // The time part uses hyphens instead of colons because colons are not allowed
                    // in Windows file names.
                    string fileName = string.Format("{0:yyyy-MM-dd HH-mm-ss}.log", DateTime);
                    string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), fileName);
                    // The proposed desktop path is passed by ref and may be changed by the
                    // selection. The file is written only when SelectNewFile returns true.
                    if (FileManager.SelectNewFile(ref path, ".log|.log", null)) {
                        File.WriteAllText(path, GetFullExpectionInfoString());
                    }
                } catch (Exception ex) {
                    BackupHandler.HandleException(null, ex);
                }
            }

            private string GetTitleMessage() {
                var sb = new StringBuilder();
                sb.AppendFormat("{0} has encountered a problem.\nWe are sorry for the inconvenience.\n\nWe have created an error report that you can send to help us fix bugs.", new AssemblyInfo(Assembly.GetEntryAssembly()).Product);
                return sb.ToString();
            }

            // Lists one message per exception in the flattened order, innermost first, with a
            // blank line between entries.
            private string GetMessageString() {
                var sb = new StringBuilder();
                foreach (var item in GetAllExceptions()) {
                    if (sb.Length > 0) {
                        sb.AppendLine();
                    }
                    sb.AppendLine(item.Item1.Message);
                }
                return sb.ToString();
            }

            // Each entry starts with a header of the form label, type name and message, such as
            // "1. System.IO.IOException: text". A help link, public property values and the stack
            // trace follow when they are present.
            private string GetStackTraceString() {
                var sb = new StringBuilder();
                foreach (var item in GetAllExceptions()) {
                    Exception exception = item.Item1;
                    Type type = exception.GetType();
                    if (sb.Length > 0) {
                        sb.AppendLine();
                    }
                    sb.Append(item.Item2);
                    sb.Append(". ");
                    sb.Append(type.GetFullGenericName());
                    sb.Append(": ");
                    sb.Append(exception.Message);
                    sb.AppendLine();
                    if (!string.IsNullOrEmpty(exception.HelpLink)) {
                        sb.AppendFormatLine("   Help Link: {0}", exception.HelpLink);
                    }
                    if (ShowExceptionCustomProperties) {
                        foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public)) {
                            try {
                                // The first check skips properties declared on Exception or its
                                // base types, leaving only properties that derived types add. The
                                // TypeCode check keeps primitives, enums, strings, decimals and
                                // DateTime, and skips other object-typed values.
                                if (property.DeclaringType?.IsAssignableFrom(typeof(Exception)) == false && Type.GetTypeCode(property.PropertyType) >= TypeCode.Boolean) {
                                    object value = property.GetValue(exception, null);
                                    if (value == null) {
                                        continue;
                                    }
                                    string text = value.ToString()?.Trim();
                                    if (string.IsNullOrEmpty(text)) {
                                        continue;
                                    }
                                    // Long values are cut to 10000 characters so one property
                                    // cannot flood the report.
                                    if (text.Length > 10000) {
                                        text = text.Substring(0, 10000);
                                    }
                                    string[] lines = text.Split('\n');
                                    // Lines after the first are indented by six spaces so that a
                                    // multi-line value lines up under its property name.
                                    text = DataHelper.JoinWithoutNullOrEmpty("\n", new[] { lines[0], string.Join("\n", lines.Skip(1).Select(x => "      " + x)) });
                                    sb.AppendFormatLine("   {0}: {1}", property.Name, text);
                                }
                            } catch {
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(exception.StackTrace)) {
                        sb.Append(exception.StackTrace);
                        sb.AppendLine();
                    }
                }
                return sb.ToString();
            }

            // Reading this can be slow: it resolves the host's addresses and makes a web request
            // that may wait up to 2000 ms.
            private string GetSystemInformation() {
                var sb = new StringBuilder();
                sb.AppendFormatLine("Data Time: {0}", DateTime);
                sb.AppendFormatLine("Data Time UTC: {0}", DateTime.ToUniversalTime());
                sb.AppendFormatLine("Startup Path: {0}", Application.StartupPath);
                sb.AppendLine();
                sb.AppendFormatLine("System: {0}", GetOsFullName());
                sb.AppendFormatLine("Environment: {0}", Environment.Version.ToString());
                sb.AppendFormatLine("UI Culture Installed: {0}", GetInstalledUICulture());
                sb.AppendFormatLine("UI Culture: {0}", CultureInfo.CurrentUICulture.DisplayName);
                sb.AppendFormatLine("Culture: {0}", CultureInfo.CurrentCulture.DisplayName);
                sb.AppendLine();
                sb.AppendFormatLine("Machine Name: {0}", Environment.MachineName);
                sb.AppendFormatLine("User Name: {0}", Environment.UserName);
                sb.AppendFormatLine("User Domain Name: {0}", Environment.UserDomainName);
                sb.AppendFormatLine("Local IP: {0}", GetLocalIpAddress()?.ToString() ?? "no connection");
                sb.AppendFormatLine("External IP: {0}", GetExternalIpAddress()?.ToString() ?? "no connection");
                sb.AppendLine();
                sb.AppendFormatLine("GDI: {0}", Win32Native.GetGuiResourcesGdiCount());
                sb.AppendFormatLine("User Objects: {0}", Win32Native.GetGuiResourcesUserCount());
                // The working set is cast to ulong so it can share the megabyte formatter with the
                // physical memory values.
                sb.AppendFormatLine("Using Memory: {0} MB", GetMemoryString((ulong)Process.GetCurrentProcess().WorkingSet64));
                sb.AppendFormatLine("Available Memory: {0} MB", GetMemoryString(GetAvailablePhysicalMemoryInBytes()));
                sb.AppendFormatLine("Total Memory: {0} MB", GetMemoryString(GetTotalPhysicalMemoryInBytes()));
                sb.AppendLine();
                sb.AppendLine("Entry assembly:");
                sb.AppendLine(Assembly.GetEntryAssembly().FullName);
                sb.AppendLine();
                sb.AppendLine("Loaded assemblies:");
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().OrderBy(x => x.FullName)) {
                    sb.AppendLine(assembly.FullName);
                }
                return sb.ToString();
            }

            // The report used by both CopyToClipboard and SaveToFile: the stack trace text, a
            // blank line, then the system information.
            private string GetFullExpectionInfoString() {
                var sb = new StringBuilder();
                sb.AppendLine(GetStackTraceString());
                sb.Append(GetSystemInformation());
                return sb.ToString();
            }

            // The traversal below lists outer exceptions first; reversing it puts the innermost
            // cause first. For a chain A then B then C labeled 0, 1 and 2, the output is C(2),
            // B(1), A(0).
            private IEnumerable<Tuple<Exception, string>> GetAllExceptions() {
                return GetAllExceptions(Exception, string.Empty, 0).Reverse();
            }

            // Follows the InnerException chain iteratively and raises the index at each step. An
            // AggregateException instead recurses into each of its inner exceptions and stops the
            // chain there. Each recursive inner gets its parent's label, a dot and its own index.
            private IEnumerable<Tuple<Exception, string>> GetAllExceptions(Exception exception, string prefix, int index) {
                while (true) {
                    string number = DataHelper.JoinWithoutNullOrEmpty(".", new[] { prefix, index.ToString() });
                    yield return Tuple.Create(exception, number);
                    var aggregate = exception as AggregateException;
                    if (aggregate != null) {
                        int innerIndex = 0;
                        // Inners are visited in reverse, so the last one gets index 0. Given an
                        // aggregate labeled 0 with inners X and Y, the traversal yields 0, Y as
                        // 0.0, X as 0.1. The final reverse then gives X(0.1), Y(0.0), 0.
                        foreach (Exception inner in aggregate.InnerExceptions.Reverse()) {
                            foreach (var item in GetAllExceptions(inner, number, innerIndex++)) {
                                yield return item;
                            }
                        }
                        break;
                    }
                    if (exception.InnerException == null) {
                        break;
                    }
                    exception = exception.InnerException;
                    index++;
                }
            }

            // Returns null when no network is available; otherwise returns the host's first IPv4
            // address, or null if it has none.
            private static IPAddress GetLocalIpAddress() {
                if (!NetworkInterface.GetIsNetworkAvailable()) {
                    return null;
                }
                return Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork);
            }

            // Fetches a plain-text address from a web URL with a 2000 ms timeout. Any failure, or
            // an empty or unparsable reply, returns null, which the report shows as "no
            // connection".
            private static IPAddress GetExternalIpAddress() {
                try {
                    string url = "http://ipecho.net/plain";
                    using (var client = new TimeoutWebClient { Timeout = 2000 }) {
                        string response = client.DownloadString(url);
                        if (string.IsNullOrEmpty(response)) {
                            return null;
                        }
                        return IPAddress.Parse(response.Trim());
                    }
                } catch {
                    return null;
                }
            }

            private static string GetOsFullName() {
                string name = new ComputerInfo().OSFullName;
                string servicePack = Environment.OSVersion.ServicePack;
                // The service pack is appended unless the word "service" occurs after the start of
                // the OS name, ignoring case.
                if (!string.IsNullOrEmpty(servicePack) && name.IndexOf("service", StringComparison.CurrentCultureIgnoreCase) <= 0) {
                    return name + ", service pack: " + servicePack;
                }
                return name;
            }

            private static CultureInfo GetInstalledUICulture() {
                return new ComputerInfo().InstalledUICulture;
            }

            private static ulong GetTotalPhysicalMemoryInBytes() {
                return new ComputerInfo().TotalPhysicalMemory;
            }

            private static ulong GetAvailablePhysicalMemoryInBytes() {
                return new ComputerInfo().AvailablePhysicalMemory;
            }

            // Uses integer division down to whole megabytes, with a space as the group separator;
            // 3221225472 bytes becomes 3072, shown as "3 072".
            private static string GetMemoryString(ulong memoryInBytes) {
                var format = new NumberFormatInfo { NumberGroupSeparator = " ", NumberDecimalDigits = 0 };
                return (memoryInBytes / 1024ul / 1024ul).ToString("n", format);
            }

            public override string ToString() {
                return CoreNames.ApplicationException;
            }
        }
    }
}
