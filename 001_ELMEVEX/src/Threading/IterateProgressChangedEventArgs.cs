/*
 * Progress event that derives the percentage from the step position: currentStep times 100 divided
 * by totalSteps, truncated, so 1 of 3 gives 33. A non-positive current step or a zero total gives
 * 0, and userState is passed through.
 */
using System.ComponentModel;

namespace ELMEVEX.Threading
{
	public class IterateProgressChangedEventArgs : ProgressChangedEventArgs
	{
		/***********************************************************************/
		// Constructors
		/***********************************************************************/
		public IterateProgressChangedEventArgs(object userState, int totalSteps, int currentStep)
			: base(currentStep <= 0 || totalSteps == 0 ? 0 : currentStep * 100 / totalSteps, userState)
		{
			TotalSteps = totalSteps;
			CurrentStep = currentStep;
		}

		/***********************************************************************/
		// Properties
		/***********************************************************************/
		public int CurrentStep { get; }
		public int TotalSteps { get; }
	}
}
