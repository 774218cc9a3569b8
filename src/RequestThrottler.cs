/*
 * Limits callers process-wide to 60 requests per fixed 60-second window. Each caller invokes
 * AllowNewRequest on the single instance before a request, and the call blocks when the window's
 * quota is spent.
 */
using System;
using System.Threading;

namespace ConnectorWFMV3
{
	public class RequestThrottler
	{
		private RequestThrottler()
		{
		}

		public static RequestThrottler Instance => _instance;

		public void AllowNewRequest()
		{
			lock (_lock)
			{
				double seconds_passed_since_minute_start = (DateTime.UtcNow - _start_of_last_minute_period).TotalSeconds;
				// The first call finds the start at DateTime.MinValue, so it always opens a new
				// window with a count of 1.
				if (seconds_passed_since_minute_start > TIME_SPAN_SECONDS)
				{
					_start_of_last_minute_period = DateTime.UtcNow;
					_current_request_number_per_minute = 1;
				}
				else if (_current_request_number_per_minute < MAX_NUMBER_OF_REQUESTS_PER_TIME_SPAN)
				{
					++_current_request_number_per_minute;
				}
				else
				{
					// For example, the 61st call at 20.7 seconds waits 60 - 20 = 40 seconds. The
					// sleep runs inside the lock, so other callers wait behind it.
					int seconds_to_wait = (int)(TIME_SPAN_SECONDS - Math.Floor(seconds_passed_since_minute_start));
					if (seconds_to_wait > 0)
					{
						Thread.Sleep(seconds_to_wait * 1000);
					}

					_start_of_last_minute_period = DateTime.UtcNow;
					_current_request_number_per_minute = 1;
				}
			}
		}

		private const int TIME_SPAN_SECONDS = 60;
		private const int MAX_NUMBER_OF_REQUESTS_PER_TIME_SPAN = 60;
		private int _current_request_number_per_minute;

		private static readonly RequestThrottler _instance = new RequestThrottler();
		private readonly object _lock = new object();
		private DateTime _start_of_last_minute_period = DateTime.MinValue;
	}
}
