/*
 * Progress event for byte transfers that derives the integer percentage from the counts. The
 * percentage is processed times 100 divided by total, truncated, so 512 of 2048 gives 25. No
 * processed bytes or a zero total gives 0.
 */
using System.ComponentModel;

namespace ELMEVEX.Threading
{
	public class DataProgressChangedEventArgs : ProgressChangedEventArgs
	{
		/***********************************************************************/
		// Constructors
		/***********************************************************************/
		public DataProgressChangedEventArgs(long totalBytes, long processedBytes)
			: base(processedBytes <= 0 || totalBytes == 0 ? 0 : (int)(processedBytes * 100 / totalBytes), null)
		{
			TotalBytes = totalBytes;
			ProcessedBytes = processedBytes;
		}

		/***********************************************************************/
		// Properties
		/***********************************************************************/
		public long TotalBytes { get; set; }
		public long ProcessedBytes { get; set; }
	}
}
