/*
 * Event data carrying a settable display name for a property.
 */
using System;

namespace ELMEVEX.ComponentModel.Special
{
    public class PropertyDisplayNameEventArgs : EventArgs
    {
        public string DisplayName { get; set; }
    }
}
