/*
 * Empty view state type with only a parameterless constructor.
 */
namespace ELMEVEX.UI.Design.Views
{
	public class UIViewState
	{
		public UIViewState()
		{
		}
	}
}
