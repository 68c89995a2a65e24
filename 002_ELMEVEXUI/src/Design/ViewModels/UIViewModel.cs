/*
 * Marks visual models that are views rather than pages, adding no members.
 */
namespace ELMEVEX.UI.Design.ViewModels
{
	public abstract class UIViewModel : UIVisualModel
	{
	}
}
