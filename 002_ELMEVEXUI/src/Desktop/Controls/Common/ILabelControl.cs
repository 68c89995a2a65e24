/*
 * A label showing plain text with a suffix, optionally rendered through a display provider or as a
 * link raising LinkClicked.
 */
using System.Windows;
using System.Windows.Media;
using System;
using System.Windows.Forms;

namespace ELMEVEX.UI.Desktop.Controls.Common {
    public interface ILabelControl : IControl {

        event EventHandler LinkClicked;

        string Suffix { get; set; }

        string PlainText { get; set; }

        /// <summary>
        /// LinkValue and LinkProvider are settable independently; this interface does not tie them
        /// together.
        /// </summary>
        object LinkValue { get; set; }

        IDisplayProvider DisplayProvider { get; set; }

        ILinkProvider LinkProvider { get; set; }

        VerticalAlignment VerticalAlignment { get; set; }

        HorizontalAlignment HorizontalAlignment { get; set; }

        bool AutoSize { get; set; }

        object Color { get; set; }
    }
}
