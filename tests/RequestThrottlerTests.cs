/*
 * Checks that sixty requests pass within five seconds and that the sixty-first waits until at
 * least 55 seconds have passed.
 */
using System.Diagnostics;
using Xunit;

namespace ConnectorWFMV3.Tests
{
	public class RequestThrottlerTests
	{
		[Fact]
		public void SixtyRequestsPassAndTheSixtyFirstWaitsForTheWindowToEnd()
		{
			Stopwatch stopwatch = Stopwatch.StartNew();
			for (int request = 0; request < 60; request++)
			{
				RequestThrottler.Instance.AllowNewRequest();
			}

			Assert.True(stopwatch.Elapsed.TotalSeconds < 5);
			RequestThrottler.Instance.AllowNewRequest();
			Assert.True(stopwatch.Elapsed.TotalSeconds >= 55);
		}
	}
}
