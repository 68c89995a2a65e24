/*
 * Turns a row or column object into summary text: TextAccessor holds the accessor, and
 * TextDelegate exposes its delegate to the summary header sections. The default accessor uses the
 * object's ToString, and setting TextAccessor to null throws.
 */
using System;
using System.ComponentModel;
using ELMEVEX.ComponentModel;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.WPF.Controls.ResourceView
{
	public class ResourceViewSummaryAccessorDescriptor : AccessorDescriptor
	{
		[DefaultValue(null)]
		public object TextAccessor { get { return m_textAccessor; } set { Guard.ArgumentNotNull(value, "value"); SetAccessor(ref m_textAccessor, value); } }
		public Func<object, string> TextDelegate { get { return m_textAccessor.Delegate; } }

		private Accessor<string> m_textAccessor = new Accessor<string>(x => x.ToString());

		public ResourceViewSummaryAccessorDescriptor() : this(typeof(object))
		{}

		public ResourceViewSummaryAccessorDescriptor(Type componentType)
			: base(componentType)
		{ }
	}
}
