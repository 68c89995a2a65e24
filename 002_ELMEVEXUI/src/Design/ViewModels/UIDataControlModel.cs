/*
 * Describes a control bound to a model member through DataMember and ControlSettings. It also
 * carries an optional bag of named metadata that is created lazily.
 */
using System.Collections.Specialized;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Design.Models.Controls;
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI.Design.ViewModels
{
	public class UIDataControlModel : UIViewModel
	{
		public string DataMember { get; set; }
		public UIControlSettings ControlSettings { get; set; }
		public UIElementDescription Description { get; set; }

		private ListDictionary m_metadata;

		public object GetMetadata(string name)
		{
			// An absent name gives null whether or not the bag exists, because ListDictionary
			// returns null for missing keys.
			return m_metadata != null ? m_metadata[name] : null;
		}

		public void SetMetadata(string name, object value)
		{
			if (m_metadata == null)
			{
				// Storing null before any value exists allocates nothing; once the bag exists,
				// null is stored as a value.
				if (value == null)
					return;

				m_metadata = new ListDictionary();
			}

			m_metadata[name] = value;
		}

		protected internal override TControl Accept<TControl>(IUIViewBuilder context, IUIViewModelVisitor<TControl> visitor) where TControl : class
		{
			return visitor.VisitDataControlModel(context, this);
		}

		public override string ToString()
		{
			return $"{ControlSettings.Kind}: [{(!string.IsNullOrEmpty(DataMember) ? DataMember : "null")}]";
		}
	}
}
