/*
 * Declares a scrollable control with one content object and minimum auto-scroll width and height.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Views {

  public interface IScrollViewControl: IControl {

    Double AutoScrollMinWidth { get; set; }

    Double AutoScrollMinHeight { get; set; }

    Object Content { get; set; }

  }

}
