/*
 * Marker attribute that carries no data and can be applied once to a property. Only its presence
 * can be detected.
 */
using System;

namespace ELMEVEX.UI.Attributes.Controls
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class UIButtonAttribute : Attribute
	{
		/**************************************************************************/
		// Constructors
		/**************************************************************************/

		public UIButtonAttribute()
		{
		}
	}
}
