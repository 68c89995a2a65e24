using System;
using System.Linq;
using ELMEVEX.Runtime.Caching;

namespace ELMEVEX.DMS
{
    /// <summary>
    /// Базовый класс сессии чтения информации.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Создание и закрытие сесси
    /// </para>
    /// <para>
    /// Для создания сесси используется конструктор.
    /// </para>
    /// <para>
    /// Для закрытия сесси используется <see cref="Dispose"/>.
    /// </para>
    /// <para>
    /// Операции
    /// </para>
    /// <para>
    /// Для получения данных создержащихся в документе используется <see cref="LoadDocument()"/>.
    /// </para>
    /// </remarks>
    public abstract class DocumentViewerSessionBase : IDocumentViewerSession
    {
        #region IDocumentProcessorSession

        public IDocumentViewer Viewer { get; private set; }

        public IDocumentDataProvider DataProvider { get; private set; }

        /// <summary>
        /// Open only while the viewer lists this session among its active sessions. The constructor
        /// does not add it there.
        /// </summary>
        public bool IsOpen { get { return Viewer != null && Viewer.ActiveSessions.Contains(this); } }

        #endregion

        #region Construction

        public DocumentViewerSessionBase(IDocumentViewer viewer, IDocumentDataProvider dataProvider)
        {
            ELMEVEX.Utils.Guard.ArgumentNotNull(viewer, "viewer");
            ELMEVEX.Utils.Guard.ArgumentNotNull(dataProvider, "dataProvider");

            Viewer = viewer;
            DataProvider = dataProvider;
        }

        ~DocumentViewerSessionBase()
        {
            Dispose(false);
        }

        #endregion

        #region Methods

        public void LoadDocument()
        {
            // Throws InvalidOperationException when the session is not open, before the provider
            // is asked for data.
            if (!IsOpen) throw new InvalidOperationException();
            LoadDocument(DataProvider.Load());
        }

        #endregion

        #region IDocumentViewerSession

        public abstract void LoadDocument(DataCache data);

        #endregion

        #region IDocumentProcessorSession

        public abstract void Close();
        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes the session if it is still open, then disposes the provider once. Nulling the
        /// provider makes a second call do nothing to it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (IsOpen) Close();
            if (DataProvider != null)
            {
                DataProvider.Dispose();
                DataProvider = null;
            }
        }

        #endregion
    }
}
