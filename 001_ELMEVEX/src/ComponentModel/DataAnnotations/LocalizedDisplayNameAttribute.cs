/*
 * Obsolete as a compile error; both constructors only forward the resource type and optional
 * resource name to UIDisplayAttribute.
 */
using System;
using ELMEVEX.UI.Attributes;

namespace ELMEVEX.ComponentModel.DataAnnotations
{
	[Obsolete("Please use UIDisplayAttribute instead.", true)]
	[AttributeUsage(AttributeTargets.All)]
	public class LocalizedDisplayNameAttribute : UIDisplayAttribute
	{
		public LocalizedDisplayNameAttribute(Type resourceType) 
			: base(resourceType)
		{ 
		}
		public LocalizedDisplayNameAttribute(Type resourceType, string customResourceName)
			: base(resourceType, customResourceName)
		{ 
		}
	}
}
