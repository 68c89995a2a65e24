using ELMEVEX.UI;

namespace ELMEVEX.UI.Design.Models
{
	/// <summary>
	/// A link given as a literal, a command name, a model property name or a provider.
	/// </summary>
	public class UIElementLink
	{
		public string Link { get; set; }

		/// <summary>
		/// Related based on UIController or DataContext of host container. If it is a container.
		/// </summary>
		public string LinkCommandName { get; set; }

		public virtual string LinkPropertyName { get; set; }

		/// <summary>
		/// To use ILinkProvider.
		/// This provider does not be initialized by default.
		/// </summary>
		public virtual ILinkProvider LinkProvider { get; set; }

		/// <summary>
		/// Empty only when none of the four sources is set.
		/// </summary>
		public bool IsEmpty => string.IsNullOrEmpty(Link) && string.IsNullOrEmpty(LinkCommandName) && string.IsNullOrEmpty(LinkPropertyName) && LinkProvider == null;
	} //end of class UIElementLink
}
