/*
 * Checks the two wheel scripts by playing frames of text input through the example's Scene and
 * asserting on the scripts' angle, their static input outputs and the textures shown on the
 * pedals. JobTests follows whole play sessions, and WheelRuleTests runs each wheel rule on all
 * four script and platform pairs. Every test builds a fresh Scene, but the input and the outputs
 * are statics that persist from test to test, so the tests run one at a time and reset what a new
 * Scene leaves alone.
 */
using System;
using Xunit;

// The tests share the stand-in's static input and the scripts' static outputs.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays frames through the example's Scene, which does Unity's part as the program does.
public class JobTests
{
	[Fact]
	public void SteeringOnDesktopTurnsWhileDraggedAndSpringsBackWhenReleased()
	{
		var scene = new Scene(false, false);
		// The wheel's centre is at (200, 200), so this press is 100 px straight above it. Dragging
		// to (300, 200) turns the pointer 90 degrees clockwise, which the test expects as angle
		// -90 and z 90.
		scene.Frame("mouse 200 300 down");
		scene.Frame("mouse 300 200 axis 3");
		Assert.Equal(-90, scene.Steering.GetAngle(), 3);
		Assert.Equal(90, scene.Wheel.transform.localEulerAngles.z, 3);
		// Axis 3 is fed on this frame, yet the test expects 1.
		Assert.Equal(1, steering.steeringInput);
		scene.Frame("up");
		scene.Frame("");
		// One frame after release the wheel is expected 4 degrees nearer zero: -90 becomes -86,
		// which is 200 × 0.02.
		Assert.Equal(-86, scene.Steering.GetAngle(), 3);
		Assert.Equal(0, steering.steeringInput);
	}

	[Fact]
	public void SteeringOnAndroidTurnsWithATouchUntilItIsCanceled()
	{
		var scene = new Scene(false, true);
		scene.Frame("touch 1 began 200 300");
		scene.Frame("touch 1 moved 300 200");
		Assert.Equal(-90, scene.Steering.GetAngle(), 3);
		Assert.Equal(0.18f, steering.steeringInput, 4);
		scene.Frame("touch 1 canceled 300 200");
		scene.Frame("");
		Assert.Equal(-86, scene.Steering.GetAngle(), 3);
	}

	[Fact]
	public void BackupOnDesktopSteersAndReadsThePedalsUnderThePointer()
	{
		// forwardInput is static and Scene does not reset it, so a value left by an earlier test
		// would carry over.
		SteeringBAckup.forwardInput = 0;
		var scene = new Scene(true, false);
		scene.Frame("mouse 200 300 down");
		scene.Frame("mouse 300 200 up");
		Assert.Equal(0.18f, SteeringBAckup.steeringInput, 4);
		scene.Frame("mouse 1150 150");
		// The pointer rests on the accelerator at (1150, 150). The value rises 0.01 on the first
		// frame and reaches 1 after 120 more.
		Assert.Equal(0.01f, SteeringBAckup.forwardInput, 4);
		for (int i = 0; i < 120; i++) scene.Frame("");
		Assert.Equal(1, SteeringBAckup.forwardInput);
		scene.Frame("mouse 1000 120");
		Assert.Equal(0.9f, SteeringBAckup.forwardInput, 4);
		Assert.Equal(1, SteeringBAckup.breakInput);
		for (int i = 0; i < 10; i++) scene.Frame("mouse 600 600");
		Assert.Equal(0, SteeringBAckup.forwardInput);
		Assert.Equal(0, SteeringBAckup.breakInput);
		// A press on the gear pedal sets -1. A release or an empty frame keeps it, and the next
		// press sets 1.
		scene.Frame("mouse 850 120 down");
		Assert.Equal(-1, SteeringBAckup.gearInput);
		scene.Frame("up");
		Assert.Equal(-1, SteeringBAckup.gearInput);
		scene.Frame("");
		Assert.Equal(-1, SteeringBAckup.gearInput);
		scene.Frame("down");
		Assert.Equal(1, SteeringBAckup.gearInput);
	}

	[Fact]
	public void BackupOnAndroidReadsThePedalsUnderTheTouchesAndShowsThem()
	{
		SteeringBAckup.forwardInput = 0;
		var scene = new Scene(true, true);
		scene.Frame("touch 0 began 200 300");
		scene.Frame("touch 0 moved 300 200");
		Assert.Equal(0.15f, SteeringBAckup.steeringInput, 4);
		// One line carries two touches: the steering touch ends while a second touch rests on the
		// accelerator.
		scene.Frame("touch 0 ended 300 200 touch 1 stationary 1150 150");
		Assert.Equal(0.01f, SteeringBAckup.forwardInput, 4);
		Assert.Equal("accelPress", Scene.Shown(scene.Backup.accelerator));
		scene.Frame("");
		Assert.Equal(-86, scene.Backup.GetAngle(), 3);
		Assert.Equal(0, SteeringBAckup.forwardInput);
		Assert.Equal("accelUp", Scene.Shown(scene.Backup.accelerator));
		scene.Frame("touch 2 stationary 1000 120");
		Assert.Equal(1, SteeringBAckup.breakInput);
		Assert.Equal("breaksPress", Scene.Shown(scene.Backup.breaks));
		scene.Frame("");
		Assert.Equal(0, SteeringBAckup.breakInput);
		Assert.Equal("breaksUp", Scene.Shown(scene.Backup.breaks));
		scene.Frame("touch 3 began 850 120");
		scene.Frame("touch 3 stationary 850 120");
		Assert.Equal(-1, SteeringBAckup.gearInput);
		Assert.Equal("gearReverse", Scene.Shown(scene.Backup.gear));
		scene.Frame("touch 4 began 850 120");
		Assert.Equal(1, SteeringBAckup.gearInput);
		Assert.Equal("gearFoward", Scene.Shown(scene.Backup.gear));
	}

	[Fact]
	public void ALineWithAnUnknownWordOrAMissingNumberIsRefused()
	{
		var scene = new Scene(false, false);
		// Each line throws while it is parsed, so Update is not called: "press" is not a word of
		// the input, "mouse 200" lacks its y, and "pressed" is no touch phase.
		Assert.Throws<FormatException>(() => scene.Frame("press 200 300"));
		Assert.Throws<FormatException>(() => scene.Frame("mouse 200"));
		Assert.Throws<FormatException>(() => scene.Frame("touch 1 pressed 200 300"));
	}
}

// The wheel's rules, which each script holds twice (desktop and Android): each rule runs on all four copies.
public class WheelRuleTests
{
	/// <summary>
	/// Each pair is (backup, android).
	/// </summary>
	public static TheoryData<bool, bool> Copies => new() { { false, false }, { false, true }, { true, false }, { true, true } };

	Scene scene;
	bool android;

	void Begin(bool backup, bool android, float maximumAngle = 500, float wheelFreeSpeed = 200)
	{
		scene = new Scene(backup, android);
		this.android = android;
		if (backup) (scene.Backup.maximumAngle, scene.Backup.wheelFreeSpeed) = (maximumAngle, wheelFreeSpeed);
		else (scene.Steering.maximumAngle, scene.Steering.wheelFreeSpeed) = (maximumAngle, wheelFreeSpeed);
	}

	void Press(int x, int y) => scene.Frame(android ? $"touch 1 began {x} {y}" : $"mouse {x} {y} down");
	void Drag(int x, int y) => scene.Frame(android ? $"touch 1 moved {x} {y}" : $"mouse {x} {y}");
	void Release(int x, int y) => scene.Frame(android ? $"touch 1 ended {x} {y}" : $"mouse {x} {y} up");
	/// <summary>
	/// Reads from the backup script when the scene built one, otherwise from steering.
	/// </summary>
	float Angle => scene.Backup?.GetAngle() ?? scene.Steering.GetAngle();

	[Theory, MemberData(nameof(Copies))]
	public void TheWheelStopsAtPlusOrMinusMaximumAngle(bool backup, bool android)
	{
		Begin(backup, android, maximumAngle: 60);
		Press(200, 300);
		// (100, 200) is 90 degrees anticlockwise from the press, so the expected angle is held at
		// the maximum of 60.
		Drag(100, 200);
		Assert.Equal(60, Angle, 3);
		Drag(200, 300);
		Drag(300, 200);
		Assert.Equal(-60, Angle, 3);
	}

	[Theory, MemberData(nameof(Copies))]
	public void AReleasedWheelReturnsToZeroAtWheelFreeSpeed(bool backup, bool android)
	{
		Begin(backup, android, wheelFreeSpeed: 1000);
		Press(200, 300);
		Drag(100, 200);
		Release(100, 200);
		scene.Frame("");
		// After the release frame and one empty frame, 90 is expected to drop to 70, one step of
		// 20 (1000 × 0.02). Five more steps would pass zero, but 0 exactly is expected.
		Assert.Equal(70, Angle, 3);
		for (int i = 0; i < 5; i++) scene.Frame("");
		Assert.Equal(0, Angle);
	}

	[Theory, MemberData(nameof(Copies))]
	public void APressOutsideTheWheelDoesNothing(bool backup, bool android)
	{
		Begin(backup, android);
		// (200, 600) is 400 px from the centre.
		Press(200, 600);
		Drag(300, 200);
		Assert.Equal(0, Angle);
	}

	[Theory, MemberData(nameof(Copies))]
	public void APointerWithin20PxOfTheCentreDoesNotTurnTheWheel(bool backup, bool android)
	{
		Begin(backup, android);
		Press(200, 300);
		// (215, 210) is about 18 px from the centre, since √(15² + 10²) ≈ 18.03.
		Drag(215, 210);
		Assert.Equal(0, Angle);
	}
}
