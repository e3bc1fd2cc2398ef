using WindowsInput.Native;

namespace W3Launcher
{
	/// <summary>
	/// Turns a controller's actions into the keys and command shortcuts the launcher's window
	/// answers, sent through MainWindow.
	/// </summary>
	public class Action2KeyboardWrapper
	{
		private readonly IActionDevice Device;
		private GamepadActions PreviousActions = GamepadActions.None;

		public Action2KeyboardWrapper(IActionDevice device)
		{
			Device = device;
		}

		public bool IsConnected()
		{
			return Device.IsConnected();
		}

		/// <summary>
		/// Reads the device once: the arrows and Accept are held as keys while their button is
		/// down; Cancel, Reset and Start send their Ctrl shortcut once per press.
		/// </summary>
		public void ExecuteFrame()
		{
			if (!Device.IsConnected())
				return;

			var actions = Device.GetActions();
			var pressed = actions & ~PreviousActions;
			var released = PreviousActions & ~actions;
			PreviousActions = actions;

			SendKey(GamepadActions.Up, VirtualKeyCode.UP, pressed, released);
			SendKey(GamepadActions.Down, VirtualKeyCode.DOWN, pressed, released);
			SendKey(GamepadActions.Left, VirtualKeyCode.LEFT, pressed, released);
			SendKey(GamepadActions.Right, VirtualKeyCode.RIGHT, pressed, released);
			SendKey(GamepadActions.Accept, VirtualKeyCode.RETURN, pressed, released);

			if (pressed.HasFlag(GamepadActions.Cancel))
				MainWindow.Instance.MimicCommandShortcut(VirtualKeyCode.VK_B);
			if (pressed.HasFlag(GamepadActions.Reset))
				MainWindow.Instance.MimicCommandShortcut(VirtualKeyCode.VK_X);
			if (pressed.HasFlag(GamepadActions.Start))
				MainWindow.Instance.MimicCommandShortcut(VirtualKeyCode.VK_S);
		}

		private static void SendKey(GamepadActions action, VirtualKeyCode key, GamepadActions pressed, GamepadActions released)
		{
			if (pressed.HasFlag(action))
				MainWindow.Instance.MimicKeyDown(key);
			else if (released.HasFlag(action))
				MainWindow.Instance.MimicKeyUp(key);
		}
	}
}
