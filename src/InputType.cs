namespace W3Launcher
{
	/// <summary>
	/// Where the last input came from; GamepadButton shows its prompt for it.
	/// </summary>
	public enum InputType
	{
		Keyboard,
		ModifiedKeyboard,
		Gamepad,
		Controller,
		Mouse,
	}
}
