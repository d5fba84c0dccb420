/*
 * Detects a clock that runs slow by sleeping for TestDuration milliseconds and failing if the
 * measured UTC interval falls short of a fraction of that duration set by ThresholdPercent.
 */
using System;
using System.Threading;

namespace com.garravan.Client.Licensing
{
	public class SystemClockValidation : SystemValidation
	{
		private int testDuration = LookupTables.GetInt(1088); // miliseconds
		private int thresholdPercent = LookupTables.GetInt(91);
		
		public SystemClockValidation ()
		{
		}
		
		public int TestDuration 
		{
			get { return testDuration; }
			set { testDuration = value; }
		}
		
		public int ThresholdPercent 
		{
			get { return thresholdPercent; }
			set { 
				// An out-of-range value is ignored and the previous percent is kept.
				if(value >= 1 && value <= LookupTables.GetInt(1088)) 
				{ 
					thresholdPercent = value; 
				} 
			}
		}
		
		public override bool Validate ()
		{
			double threshold = testDuration * (thresholdPercent / LookupTables.GetDouble(279));
			DateTime startTime = DateTime.UtcNow;
			// Validate blocks the calling thread for the whole test duration.
			Thread.Sleep (testDuration);
			DateTime endTime = DateTime.UtcNow;
			if ((endTime.Subtract(startTime)).TotalMilliseconds < threshold) 
			{
				lastError = new LicenseError(LookupTables.GetInt(1159));
				return false;
			} 
			else 
			{
				return true;
			}
		}
	}
}
