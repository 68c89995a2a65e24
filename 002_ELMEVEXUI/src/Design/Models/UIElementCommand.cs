using ELMEVEX.UI;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Models
{
	/// <summary>
	/// Names a command either by an IUICommand instance or by CommandName.
	/// </summary>
	public class UIElementCommand
	{
		/// <summary>
		/// To use ICommandManger.
		/// This provider does not be initialized by default.
		/// </summary>
		public IUICommand Command { get; set; }

		/// <summary>
		/// Absolute name.
		/// </summary>
		public string CommandName { get; set; }

		/// <summary>
		/// Custom parameters for execution on client.
		/// </summary>
		public object CustomParameter { get; set; }

		/// <summary>
		/// An instance takes priority over the name. If neither is set, the text "null" is
		/// returned.
		/// </summary>
		public override string ToString()
		{
			if (Command != null) return Command.Name;
			if (!string.IsNullOrEmpty(CommandName)) return CommandName;
			return "null";
		}
	}
}
