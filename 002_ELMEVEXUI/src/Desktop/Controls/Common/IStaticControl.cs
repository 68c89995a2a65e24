/*
 * A read-only value display: Value with its ValueChanged event, optional custom text, and link
 * support raising LinkClicked.
 */
using System.Windows;
using System;
using System.Windows.Forms;

namespace ELMEVEX.UI.Desktop.Controls.Common {
    public interface IStaticControl : IControl {

        event EventHandler ValueChanged;

        event EventHandler LinkClicked;

        object Value { get; set; }

        string CustomDisplayText { get; set; }

        object LinkValue { get; set; }

        IDisplayProvider DisplayProvider { get; set; }

        ILinkProvider LinkProvider { get; set; }

        VerticalAlignment VerticalAlignment { get; set; }

        HorizontalAlignment HorizontalAlignment { get; set; }

        bool AutoSize { get; set; }

        /// <summary>
        /// ShowBorder and AutoSize are plain flags.
        /// </summary>
        bool ShowBorder { get; set; }
    }
}
