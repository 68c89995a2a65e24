/*
 * Binds a model member name to a placeholder object. Both values are required, and the placeholder
 * can later be replaced within this assembly, but never with null.
 */
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Views
{
	public class UIViewSection
	{
		private object _placeholder;

		public string ModelMember { get; }

		public object Placeholder
		{
			get { return _placeholder; }
			internal set
			{
				Guard.ArgumentNotNull(value, nameof(value));
				_placeholder = value;
			}
		}

		public UIViewSection(string modelMember, object placeholder)
		{
			Guard.ArgumentNotNull(modelMember, nameof(modelMember));
			Guard.ArgumentNotNull(placeholder, nameof(placeholder));

			ModelMember = modelMember;
			Placeholder = placeholder;
		}
	}
}
