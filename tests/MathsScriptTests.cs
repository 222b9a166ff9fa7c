using UnityEngine;
using Xunit;

public class MathsScriptTests
{
	[Fact]
	public void PositiveYawTurnsZTowardXAfterThePitch()
	{
		Vector3 yawed = MathsScript.Vector3Rotate(new Vector3(0, 0, 1), 0.0f, 30.0f * Mathf.Deg2Rad);
		Assert.Equal(0.5f, yawed.x, 4);
		Assert.Equal(0.866f, yawed.z, 3);

		// Pitched first to straight down, the yaw then leaves it there.
		Vector3 both = MathsScript.Vector3Rotate(new Vector3(0, 0, 1), 90.0f * Mathf.Deg2Rad, 90.0f * Mathf.Deg2Rad);
		Assert.Equal(0.0f, both.x, 4);
		Assert.Equal(-1.0f, both.y, 4);
	}
}
