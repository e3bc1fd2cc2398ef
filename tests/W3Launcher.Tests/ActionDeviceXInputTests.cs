using SharpDX.XInput;
using W3Launcher;
using Xunit;

namespace W3Launcher.Tests
{
	public class ActionDeviceXInputTests
	{
		[Fact]
		public void PadButtonsAndTheStickPastItsDeadZoneGiveTheActions()
		{
			// A single pad state covers both sources: DPadUp gives Up, and LeftThumbX one step
			// past the dead zone gives Left.
			var gamepad = new Gamepad
			{
				Buttons = GamepadButtonFlags.DPadUp | GamepadButtonFlags.A | GamepadButtonFlags.B | GamepadButtonFlags.X | GamepadButtonFlags.Start,
				LeftThumbX = -(Gamepad.LeftThumbDeadZone + 1),
			};
			Assert.Equal(GamepadActions.Up | GamepadActions.Left | GamepadActions.Accept | GamepadActions.Cancel | GamepadActions.Reset | GamepadActions.Start,
				ActionDeviceXInput.ToActions(gamepad));

			// A stick resting inside its dead zone moves nothing.
			var resting = new Gamepad { LeftThumbX = Gamepad.LeftThumbDeadZone, LeftThumbY = -Gamepad.LeftThumbDeadZone };
			// Values equal to the dead zone count as inside it, because ToActions compares
			// strictly.
			Assert.Equal(GamepadActions.None, ActionDeviceXInput.ToActions(resting));
		}
	}
}
