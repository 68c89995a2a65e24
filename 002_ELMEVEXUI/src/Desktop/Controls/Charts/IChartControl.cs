/*
 * Chart control: data source, designer and wizard dialogs reporting a bool, and layout saving to
 * and restoring from a stream.
 */
using System;
using System.IO;

namespace ELMEVEX.UI.Desktop.Controls.Charts {
    public interface IChartControl {

        event EventHandler LayoutChanged;

        object DataSource { get; set; }

        bool ShowDesigner();

        bool ShowWizard();

        void SaveLayoutToStream(Stream stream);

        void RestoreLayoutFromStream(Stream stream);
    }
}
