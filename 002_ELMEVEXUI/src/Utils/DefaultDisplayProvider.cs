/*
 * Turns an object into display text: null stays null, an enum value gets the DisplayName from
 * UIMemberDescriptor.Create, and anything else uses its ToString. Short name and description are
 * always null.
 */
namespace ELMEVEX.UI.Utils
{
	public class DefaultDisplayProvider : IDisplayProvider
	{
		public string GetName(object obj)
		{
			if (obj == null)
			{
				return null;
			}
			if (obj.GetType().IsEnum)
			{
				return UIMemberDescriptor.Create(obj).DisplayName;
			}
			else
			{
				return obj.ToString();
			}
		}

		public string GetShortName(object obj)
		{
			return null;
		}

		public string GetDescription(object obj)
		{
			return null;
		}
	}
}
