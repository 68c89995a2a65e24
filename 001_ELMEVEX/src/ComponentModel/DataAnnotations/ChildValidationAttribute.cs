/*
 * Declares a marker attribute with no data, using default attribute usage.
 */
using System;

namespace ELMEVEX.ComponentModel.DataAnnotations
{
	public sealed class ChildValidationAttribute : Attribute
	{
        public ChildValidationAttribute()
        {
        }
	}
}
