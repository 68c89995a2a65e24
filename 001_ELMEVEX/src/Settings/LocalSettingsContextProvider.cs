/*
 * Hands out file-backed settings contexts under one root directory, which the constructor creates
 * when it is missing unless told not to. A context is picked either by a plain file name directly
 * under the root, or by a type whose full generic name becomes a subfolder holding one ".config"
 * file per context name.
 */
using System;
using System.Windows.Forms;
using System.IO;
using ELMEVEX.Data;
using ELMEVEX.Reflection;
using ELMEVEX.IO;

namespace ELMEVEX.Settings
{
    public class LocalSettingsContextProvider : ISettingsContextProvider
    {
        public string SettingsDirectory { get; }

        public LocalSettingsContextProvider(string settingsDirectory)
            : this(settingsDirectory, true)
        {
        }
        public LocalSettingsContextProvider(string settingsDirectory, bool createIfNotExists)
        {
            Utils.Guard.ArgumentIsValidDirectoryName(settingsDirectory, "settingsDirectory");

            SettingsDirectory = settingsDirectory;
            if (!Directory.Exists(settingsDirectory))
            {
                // With createIfNotExists set to false, a missing directory throws
                // DirectoryNotFoundException instead.
                if (!createIfNotExists)
                    throw new DirectoryNotFoundException();
                Directory.CreateDirectory(settingsDirectory);
            }
        }

        /// <summary>
        /// The interface method forwards to the public overload, so both paths build the same kind
        /// of context.
        /// </summary>
        ISettingsContext ISettingsContextProvider.CreateContext(string contextName)
        {
            return CreateContext(contextName);
        }
        public SettingsContext CreateContext(string contextName)
        {
            Utils.Guard.ArgumentIsValidFileName(contextName, "contextName");

            return new LocalSettingsContext(Path.Combine(SettingsDirectory, contextName));
        }
        public LocalSettingsContext CreateContext(Type type)
        {
            return CreateContext(type, null);
        }
        public LocalSettingsContext CreateContext(Type type, Guid guid)
        {
            // The Guid's hyphenated text becomes the file name, giving one file per Guid.
            return CreateContext(type, guid.ToString());
        }
        public LocalSettingsContext CreateContext(Type type, string contextName)
        {
            Utils.Guard.ArgumentNotNull(type, "type");

            string directory = type.GetFullGenericName().CorrectDirectoryName();
            string path = Path.Combine(SettingsDirectory, directory);

            if (!string.IsNullOrEmpty(contextName))
                contextName = contextName.Trim();

            // Null or blank names fall back to Default.config. "Main" becomes "Main.config" after
            // CorrectFileName, while a name that already ends in ".config" keeps it.
            if (string.IsNullOrEmpty(contextName))
            {
                contextName = "Default.config";
            }
            else
            {
                contextName = contextName.CorrectFileName();
                if (!contextName.EndsWith(".config"))
                    contextName += ".config";
            }
            return new LocalSettingsContext(Path.Combine(path, contextName));
        }
    }
}
