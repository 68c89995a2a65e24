/*
 * Attribute carrying a single boolean flag fixed at construction. No AttributeUsage is declared,
 * so the defaults apply: any target, one instance per element, and inherited.
 */
using System;

namespace ELMEVEX.UI.Attributes.Features
{
	public sealed class UIRelatedPropertiesAttribute : Attribute
	{
		/**************************************************************************/
		// Constructors
		/**************************************************************************/

		public UIRelatedPropertiesAttribute(bool useRelatedProperties)
		{
			UseRelatedProperties = useRelatedProperties;
		}

		/**************************************************************************/
		// Properties
		/**************************************************************************/

		public bool UseRelatedProperties  { get; }
	}
}
