using UnityEngine;
using Xunit;

public class CountdownTimerTests
{
	[Fact]
	public void FiresOnceOnTheFrameItRunsOut()
	{
		Engine.Reset();
		CountdownTimer timer = new CountdownTimer();
		timer.Init(0.25f);

		string fired = "";
		for (int frame = 0; frame < 6; frame++)
		{
			Engine.RunFrame(0.1f);
			fired += timer.Run() ? "1" : "0";
		}

		// With 0.1 s frames against 0.25 s, the elapsed time goes 0.1, 0.2, 0.3, so only the third
		// frame fires.
		Assert.Equal("001000", fired);
	}

	[Fact]
	public void NeverFiresWhenNotArmed()
	{
		Engine.Reset();
		CountdownTimer timer = new CountdownTimer();

		for (int frame = 0; frame < 5; frame++)
		{
			Engine.RunFrame(1.0f);
			Assert.False(timer.Run());
		}
	}
}
