/*
 * Declares internal render statistics, giving the element count and render time as integers.
 */
using System;

namespace ELMEVEX.UI.WPF.Controls.GridView {

  internal interface IGridViewCount {

    Int32 RenderElementCount { get; }

    Int32 RenderTime { get; }

  }

}
