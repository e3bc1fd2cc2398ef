using System;

namespace W3Launcher
{
	/// <summary>
	/// The actions a controller can hold down at one time.
	/// </summary>
	[Flags]
	public enum GamepadActions
	{
		None = 0,
		Up = 1,
		Down = 2,
		Left = 4,
		Right = 8,
		Accept = 16,
		Cancel = 32,
		Reset = 64,
		Start = 128,
	}

	/// <summary>
	/// A controller that Action2KeyboardWrapper turns into keys.
	/// </summary>
	public interface IActionDevice
	{
		bool IsConnected();

		/// <summary>
		/// The actions held down now.
		/// </summary>
		GamepadActions GetActions();
	}
}
