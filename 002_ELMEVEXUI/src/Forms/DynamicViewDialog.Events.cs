/*
 * Closing event data that holds the requested result, fixed at construction, and a Canceled flag
 * that handlers can set.
 */
using System;
using ELMEVEX.Data.Tracking;

namespace ELMEVEX.UI.Forms
{
    public class DynamicViewClosingEventArgs : EventArgs
    {
        public bool? ViewResult { get; private set; }

        public bool Canceled { get; set; }

        public DynamicViewClosingEventArgs(bool viewResult)
        {
            ViewResult = viewResult;
        }
    }
}
