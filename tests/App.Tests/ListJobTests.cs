using System.Linq;
using UnityEngine;
using Xunit;

// The multi-timer list's jobs, through player/'s start and typed commands.
public class ListJobTests
{
	[Fact]
	public void StartsOnTheListWithTheFirstRunTimersAndTheHint()
	{
		Session app = new Session();
		string screen = app.Screen();
		Assert.Contains("== multiTimerView\nHourglass\n00:01:00\nKitchen Timer\n00:45:00\nCountdown\n00:03:00\nStopwatch\n00:00:00\n", screen.Replace("\r", ""));
		Assert.Contains("page 1 of 3", screen);
		Assert.DoesNotContain("Tap an empty cell", screen);
		app.Do("wait 1");
		Assert.Contains("Tap an empty cell to add a timer", app.Screen());
		app.Do("wait 4");
		Assert.DoesNotContain("Tap an empty cell", app.Screen());
		Assert.Contains(System.DateTime.Now.ToString("HH:mm"), app.Screen());
	}
}
