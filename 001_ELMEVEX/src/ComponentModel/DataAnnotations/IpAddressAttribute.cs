/*
 * Validates that a value is a non-empty string that IPAddress.TryParse accepts, after the base
 * checks.
 */
using System.Net;
using ELMEVEX.Core.Resources;
using ELMEVEX.Reflection;

namespace ELMEVEX.ComponentModel.DataAnnotations
{
	public class IpAddressAttribute : NotNullOrEmpty
	{
		public override bool IsValid(object value)
		{
			if (!base.IsValid(value))
			{
				return false;
			}

			IPAddress address;
			IPAddress.TryParse(value as string, out address);

			// TryParse leaves the address null on failure, so its return value is not needed.
			if (address == null)
			{
				ErrorMessageResourceType = typeof(ExceptionNames);
				ErrorMessageResourceName = Property.Name(() => ExceptionNames.InvalidIpAddressException);
				return false;
			}

			return true;
		}
	}
}
