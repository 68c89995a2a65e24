/*
 * Marked obsolete as an error, so any use fails to compile; it only forwards the group name to
 * UIGroupAttribute.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ELMEVEX.ComponentModel.DataAnnotations
{
	[Obsolete("Please use UIGroupAttribute instead.", true)]
	[AttributeUsage(AttributeTargets.All)]
	public class GroupAttribute : ELMEVEX.UI.Attributes.UIGroupAttribute
	{
		public GroupAttribute(string groupName)
			: base(groupName)
		{ 
		}
	}
}
