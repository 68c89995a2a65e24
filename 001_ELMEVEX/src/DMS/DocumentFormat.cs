/*
 * Describes a file format as a display name plus a read-only list of file extensions. The
 * constructor rejects a null name and an extension array that is null, empty or holds null items.
 * It stores every extension with a leading dot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ELMEVEX.DMS
{
    public class DocumentFormat
    {
        readonly string _name;
        readonly ReadOnlyCollection<string> _extensions;

        #region Properties

        public virtual string Name { get { return _name; } }
        public IList<string> Extensions { get { return _extensions; } }

        #endregion

        #region Construction

        public DocumentFormat(string name, string extension)
            : this(name, new[] { extension })
        { }

        public DocumentFormat(string name, string[] extensions)
        {
            ELMEVEX.Utils.Guard.ArgumentNotNull(name, "name");
            // For the single-extension constructor, this rejects a null extension, since it
            // becomes a null item in the array.
            ELMEVEX.Utils.Guard.ArgumentIsNotNullOrEmpty_WithNotNullItems(extensions, "extensions");

            List<string> extensionsTyped = new List<string>();
            foreach (var item in extensions)
            {
                // Adds a dot only when one is missing, so "txt" becomes ".txt" and ".doc" stays
                // ".doc". Only one leading dot is checked, so "..x" is kept as given.
                if (item.StartsWith(".")) extensionsTyped.Add(item);
                else extensionsTyped.Add("." + item);
            }

            _name = name;
            // Wrapping the list means callers can read Extensions but cannot change it.
            _extensions = new ReadOnlyCollection<string>(extensionsTyped);
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            return Name;
        }

        #endregion
    }
}
