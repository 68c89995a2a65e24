/*
 * Persists one settings dictionary in a single file: LoadInner reads it through ModelManager, and
 * SaveInner writes it back or deletes the file when nothing is stored. Errors in either step are
 * swallowed, so a missing or unreadable file loads as null data.
 */
using System.Collections.Generic;
using ELMEVEX.Data;

using System.IO;

namespace ELMEVEX.Settings
{
    public class LocalSettingsContext : SettingsContext
    {
        public string SettingsFileName { get; }
        public LocalSettingsContext(string settingsFileName)
        {
            Utils.Guard.ArgumentIsValidFullFileName(settingsFileName, "settingsFileName");

            SettingsFileName = settingsFileName;
        }
        ~LocalSettingsContext()
        {
            Dispose(false);
        }
        protected override void LoadInner()
        {
            try
            {
                if (!File.Exists(SettingsFileName))
                    m_data = null;
                else m_data = ModelManager<Dictionary<string, object>>.FromFile(SettingsFileName);
            }
            catch
            {
                m_data = null;
            }
        }
        protected override void SaveInner()
        {
            try
            {
                // Null or empty data removes the file instead of writing an empty one.
                if (m_data == null || m_data.Count == 0)
                {
                    File.Delete(SettingsFileName);
                }
                else
                {
                    // The folder is created first because the file's directory may not exist yet.
                    Directory.CreateDirectory(Path.GetDirectoryName(SettingsFileName));
                    m_data.ToFile(SettingsFileName);
                }
            }
            catch
            {
            }
        }
    }
}
