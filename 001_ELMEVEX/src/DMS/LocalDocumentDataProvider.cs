/*
 * Supplies document data from a local file and reports changes to that file. Load reads the file
 * at FileFullPath, or returns DataCache.Empty when no path is set. A FileSystemWatcher on the
 * file's last-write time exists only while both a path and at least one DataChanged subscriber are
 * present. It is created when a subscriber is added or the path changes, and closed when the last
 * subscriber leaves, when the path changes or on disposal. Change notifications from the watcher
 * are passed on to subscribers with this provider as the sender.
 */
using System;
using ELMEVEX.Runtime.Caching;
using System.IO;

namespace ELMEVEX.DMS
{
    public class LocalDocumentDataProvider : IDocumentDataProvider
    {
        #region Members

        /// <summary>
        /// Null whenever there is no path or no subscriber; RefreshFileSystemWatcher creates it and
        /// CloseFileSystemWatcher clears it.
        /// </summary>
        FileSystemWatcher m_watcher;

        string _fileFullPath;

        #endregion

        #region Properties

        public string FileFullPath
        {
            get { return _fileFullPath; }
            protected set
            {
                if (_fileFullPath != value)
                {
                    // Only a change from one path to another is checked for an existing file; the
                    // first assignment, such as from the constructor, is not checked.
                    if (_fileFullPath != null && !File.Exists(value))
                        throw new FileNotFoundException(string.Format("File '{0}' not found.", value));

                    _fileFullPath = value;

                    // The watcher is closed first, because RefreshFileSystemWatcher returns early
                    // while a watcher still exists and would otherwise keep watching the old path.
                    CloseFileSystemWatcher();
                    RefreshFileSystemWatcher();
                }
            }
        }

        #endregion

        #region Constructions

        public LocalDocumentDataProvider()
        { }

        public LocalDocumentDataProvider(string fileFullPath)
        {
            FileFullPath = fileFullPath;
        }

        ~LocalDocumentDataProvider()
        {
            Dispose(false);
        }

        #endregion

        #region IDocumentProvider

        /// <summary>
        /// получение данных.
        /// </summary>
        /// <returns>данные.</returns>
        public DataCache Load()
        {
            if (FileFullPath != null) return DataCache.CreateFromFile(FileFullPath, false);
            return DataCache.Empty;
        }

        /// <summary>
        /// произошло изменение данных.
        /// </summary>
        public event EventHandler DataChanged
        {
            // Adding a subscriber may be what completes the conditions for watching, so the
            // watcher is refreshed here; a second subscriber leaves the existing watcher alone.
            add { _dataChanged += value; RefreshFileSystemWatcher(); }
            remove
            {
                _dataChanged -= value;
                // The watcher is released only when no handler is left, not on every removal.
                if (_dataChanged == null) CloseFileSystemWatcher();
            }
        } event EventHandler _dataChanged;

        #endregion

        #region Methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            CloseFileSystemWatcher();
        }

        #region FileSystemWatcher

        void RefreshFileSystemWatcher()
        {
            // All three conditions are needed: an existing watcher is kept, and watching is
            // pointless without a path or a subscriber.
            if (m_watcher != null || _fileFullPath == null || _dataChanged == null) return;

            // The directory and file name are split from the full path, and only last-write
            // changes raise Changed.
            m_watcher = new FileSystemWatcher { Path = Path.GetDirectoryName(_fileFullPath), NotifyFilter = NotifyFilters.LastWrite };
            m_watcher.Filter = Path.GetFileName(_fileFullPath);
            m_watcher.Changed += FileSystemWatcher_Changed;
            m_watcher.EnableRaisingEvents = true;
        }

        void CloseFileSystemWatcher()
        {
            if (m_watcher != null)
            {
                m_watcher.EnableRaisingEvents = false;
                m_watcher.Dispose();
                m_watcher = null;
            }
        }

        void FileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Events from a watcher that has since been replaced are ignored, so subscribers hear
            // only about the current file.
            if (sender == m_watcher)
            {
                if (_dataChanged != null) _dataChanged(this, e);
            }
        }

        #endregion

        #endregion

        #region Statics

        /// <summary>
        /// A shared provider with no path: its Load returns DataCache.Empty and it never watches
        /// anything.
        /// </summary>
        static public readonly IDocumentDataProvider Empty = new LocalDocumentDataProvider();
        #endregion
    }
}
