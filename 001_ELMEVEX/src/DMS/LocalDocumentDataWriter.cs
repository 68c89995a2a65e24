/*
 * Extends the local file provider with saving. Save writes to the current path when one is set.
 * Otherwise it asks the user for a location, writes there and adopts that path, so later saves and
 * change watching use it.
 */
using System;
using System.Linq;
using ELMEVEX.Runtime.Caching;
using System.Windows.Forms;

namespace ELMEVEX.DMS
{
    /// <summary>
    /// Сервис для записи/чтения данных в локальное хранилище.
    /// </summary>
    public class LocalDocumentDataWriter : LocalDocumentDataProvider, IDocumentDataWriter
    {
        #region Constructions

        public LocalDocumentDataWriter()
        { }

        public LocalDocumentDataWriter(string fileFullPath)
            : base(fileFullPath)
        { }

        #endregion

        #region IDataWriter

        /// <summary>
        /// сохранение данных.
        /// </summary>
        /// <param name="data">данные.</param>
        /// <param name="format">формат данных.</param>
        public virtual void Save(DataCache data, DocumentFormat format)
        {
            if (FileFullPath != null)
            {
                data.Save(FileFullPath);
            }
            else
            {
                // The dialog starts in the user's documents folder and suggests "MyDocument" plus
                // the format's first extension, e.g. ".txt" gives "MyDocument.txt".
                SaveFileDialog dialog = new SaveFileDialog
                {
                    InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                    FileName = "MyDocument" + format.Extensions.FirstOrDefault(),
                };
                // Cancelling the dialog raises OperationCanceledException, so nothing is written
                // and the path stays unset.
                if (dialog.ShowDialog() != DialogResult.OK) throw new OperationCanceledException();
                string fileFullPath = dialog.FileName;
                data.Save(fileFullPath);

                // The path is assigned only after the write succeeds. The existence check in the
                // setter does not apply here, because the previous path was null.
                FileFullPath = fileFullPath;
            }
        }

        #endregion
    }
}
