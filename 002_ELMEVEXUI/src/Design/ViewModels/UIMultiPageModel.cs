/*
 * Base for page models holding several pages; it never auto sizes, whatever its pages report.
 */
using System.Collections.Generic;

namespace ELMEVEX.UI.Design.ViewModels
{
	public abstract class UIMultiPageModel : UIPageModel
	{
		public List<UIPageModel> Pages { get; } = new List<UIPageModel>();

		public override bool AutoSize
		{
			get
			{
				return false;
			}
		}

		public override IEnumerable<UIVisualModel> GetChildren()
		{
			return Pages;
		}

		/// <summary>
		/// Copies references: both models then share the same page objects and display settings.
		/// </summary>
		protected void CopyMembersTo(UIMultiPageModel model)
		{
			model.Title = Title;
			model.Pages.AddRange(Pages);
			model.Icon = Icon;
			model.ReadAccess = ReadAccess;
			model.WriteAccess = WriteAccess;
		}
	}
}
