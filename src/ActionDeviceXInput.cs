using System.Linq;
using SharpDX.XInput;

namespace W3Launcher
{
	/// <summary>
	/// Reads the first connected XInput pad.
	/// </summary>
	public class ActionDeviceXInput : IActionDevice
	{
		/// <summary>
		/// One controller for each of the four XInput user slots, checked in this order.
		/// </summary>
		private readonly Controller[] Controllers =
		{
			new Controller(UserIndex.One),
			new Controller(UserIndex.Two),
			new Controller(UserIndex.Three),
			new Controller(UserIndex.Four),
		};

		public bool IsConnected()
		{
			return Controllers.Any(controller => controller.IsConnected);
		}

		public GamepadActions GetActions()
		{
			foreach (var controller in Controllers)
			{
				// The first pad whose state can be read decides the result. Pads in later slots
				// are ignored even if keys are held on them.
				if (controller.GetState(out State state))
					return ToActions(state.Gamepad);
			}
			return GamepadActions.None;
		}

		/// <summary>
		/// The D-pad and the left stick past its dead zone give the arrows; A, B, X and Start give
		/// Accept, Cancel, Reset and Start.
		/// </summary>
		internal static GamepadActions ToActions(Gamepad gamepad)
		{
			var actions = GamepadActions.None;
			// The stick comparisons are strict, so a value exactly at the dead zone gives no
			// arrow. The D-pad and the stick set the same flag, and positive Y counts as up.
			if (gamepad.Buttons.HasFlag(GamepadButtonFlags.DPadUp) || gamepad.LeftThumbY > Gamepad.LeftThumbDeadZone)
				actions |= GamepadActions.Up;
			if (gamepad.Buttons.HasFlag(GamepadButtonFlags.DPadDown) || gamepad.LeftThumbY < -Gamepad.LeftThumbDeadZone)
				actions |= GamepadActions.Down;
			if (gamepad.Buttons.HasFlag(GamepadButtonFlags.DPadLeft) || gamepad.LeftThumbX < -Gamepad.LeftThumbDeadZone)
				actions |= GamepadActions.Left;
			if (gamepad.Buttons.HasFlag(GamepadButtonFlags.DPadRight) || gamepad.LeftThumbX > Gamepad.LeftThumbDeadZone)
				actions |= GamepadActions.Right;
			if (gamepad.Buttons.HasFlag(GamepadButtonFlags.A))
				actions |= GamepadActions.Accept;
			if (gamepad.Buttons.HasFlag(GamepadButtonFlags.B))
				actions |= GamepadActions.Cancel;
			if (gamepad.Buttons.HasFlag(GamepadButtonFlags.X))
				actions |= GamepadActions.Reset;
			if (gamepad.Buttons.HasFlag(GamepadButtonFlags.Start))
				actions |= GamepadActions.Start;
			return actions;
		}
	}
}
