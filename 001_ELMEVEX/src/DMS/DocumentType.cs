/*
 * Describes a kind of document by its name, an optional image and the file formats it supports. It
 * also creates the GUI processors for that kind: by default, a viewer request falls back to the
 * editor factory, and the editor factory returns null unless it is overridden.
 */
using System.Windows.Forms;
using System.Drawing;

namespace ELMEVEX.DMS
{
    public abstract class DocumentType
    {
        #region Properties

        public abstract string Name { get; }

        public virtual Image Image { get { return null; } }

        /// <summary>
        /// справочник существующих форматов файла.
        /// </summary>
        public abstract DocumentFormat[] Formats { get; }

        #endregion

        #region Methods

        /// <summary>
        /// создает просмотрщик.
        /// </summary>
        /// <returns>просмотрщик.</returns>
        public virtual IDocumentViewer CreateViewer(DocumentProcessorGuiType guiType)
        {
            // A type that overrides only CreateEditor therefore serves viewer requests with the
            // same editor.
            return CreateEditor(guiType);
        }

        /// <summary>
        /// создает редактор.
        /// </summary>
        /// <returns>редактор.</returns>
        public virtual IDocumentEditor CreateEditor(DocumentProcessorGuiType guiType)
        {
            return null;
        }

        #endregion
    }
}
