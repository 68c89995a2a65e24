/*
 * Pivot control holding a data source and saving or restoring its layout through a stream.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Grids {
    public interface IPivotControl : IControl {

        event EventHandler LayoutChanged;

        object DataSource { get; set; }

        void SaveLayoutToStream(System.IO.Stream stream);

        void RestoreLayoutFromStream(System.IO.Stream stream);
    }
}
