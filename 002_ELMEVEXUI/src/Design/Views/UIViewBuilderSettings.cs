/*
 * Options for building a view. Header and footer are nullable and start null, which is distinct
 * from an explicit false.
 */
namespace ELMEVEX.UI.Design.Views
{
	public class UIViewBuilderSettings
	{
		public bool IsAutoScroll { get; set; } = false;
		public bool ApplyStyles  { get; set; }
		public int  ViewLevel    { get; set; } = 0;
		
		public bool? CreateHeader { get; set; }
		public bool? CreateFooter { get; set; }

		public bool PartialView { get; set; } = false;
	} //end of class UIViewBuilderSettings
}
