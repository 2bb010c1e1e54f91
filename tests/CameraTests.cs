/*
 * Checks that a camera with ControllingCameraAspectScript fits its viewport after one step: at
 * 999×1000 it keeps the full width with a slightly shorter, vertically centred height, and at
 * 1001×1000 the full height with a slightly narrower, horizontally centred width.
 */
using UnityEngine;
using Xunit;

public class CameraTests
{
	[Fact]
	public void PhoneScreenGetsLetterboxOrPillarboxByItsAspectRatio()
	{
		Game.Reset();
		Screen.width = 999;
		Screen.height = 1000;
		Camera narrow = W1Level1.Make("narrow", null, typeof(Camera), typeof(ControllingCameraAspectScript)).GetComponent<Camera>();
		Engine.Step();
		Screen.width = 1001;
		Camera wide = W1Level1.Make("wide", null, typeof(Camera), typeof(ControllingCameraAspectScript)).GetComponent<Camera>();
		Engine.Step();

		Assert.Equal(1f, narrow.rect.width);
		Assert.InRange(narrow.rect.height, 0.99f, 0.9999f);
		Assert.Equal((1 - narrow.rect.height) / 2, narrow.rect.y);
		Assert.Equal(1f, wide.rect.height);
		Assert.InRange(wide.rect.width, 0.99f, 0.9999f);
		Assert.Equal((1 - wide.rect.width) / 2, wide.rect.x);
	}
}
