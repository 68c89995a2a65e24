/*
 * Pairs a reflected method with the argument values for one call.
 */
using System.Reflection;
using ELMEVEX.Utils;

namespace ELMEVEX.Reflection {
	public class MethodCallInfo {
		public MethodInfo Method { get; set; }
		public object[] Arguments { get; set; }
	}
}
