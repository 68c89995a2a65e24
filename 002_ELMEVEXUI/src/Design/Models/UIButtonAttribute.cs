/*
 * Marker attribute for properties, allowed at most once per property, and it carries no data.
 */
using System;

namespace ELMEVEX.UI.Design.Models
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class UIButtonAttribute : Attribute
    {
        public UIButtonAttribute()
        {
        }
    }
}
