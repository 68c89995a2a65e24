/*
 * Progress event for a multi-step job that also carries byte counts for the current step. The
 * percentage comes only from the step numbers: currentStep times 100 over totalSteps, using
 * integer division, so 2 of 3 gives 66. The byte counts do not affect it, and a non-positive
 * current step or a zero total gives 0.
 */
using System.ComponentModel;

namespace ELMEVEX.Threading
{
	public class IterateDataProgressChangedEventArgs : ProgressChangedEventArgs
	{
		/***********************************************************************/
		// Constructors
		/***********************************************************************/
		public IterateDataProgressChangedEventArgs(object userState, int totalSteps, int currentStep, long currentStepTotalBytes, long currentStepProcessedBytes)
			: base(currentStep <= 0 || totalSteps == 0 ? 0 : currentStep * 100 / totalSteps, userState)
		{
			TotalSteps = totalSteps;
			CurrentStep = currentStep;
			CurrentStepTotalBytes = currentStepTotalBytes;
			CurrentStepProcessedBytes = currentStepProcessedBytes;
		}

		/***********************************************************************/
		// Properties
		/***********************************************************************/
		public int CurrentStep { get; }
		public int TotalSteps { get; }
		public long CurrentStepTotalBytes { get; set; }
		public long CurrentStepProcessedBytes { get; set; }
	}
}
