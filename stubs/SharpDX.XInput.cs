// Stand-in for the SharpDX.XInput package, which no registry here serves (the SharpDX core is
// served). Only the members the launcher calls: it reads the pad through xinput1_4.dll's
// XInputGetState.
using System;
using System.Runtime.InteropServices;

namespace SharpDX.XInput
{
	public enum UserIndex
	{
		One = 0,
		Two = 1,
		Three = 2,
		Four = 3,
	}

	[Flags]
	public enum GamepadButtonFlags : ushort
	{
		None = 0,
		DPadUp = 0x0001,
		DPadDown = 0x0002,
		DPadLeft = 0x0004,
		DPadRight = 0x0008,
		Start = 0x0010,
		A = 0x1000,
		B = 0x2000,
		X = 0x4000,
	}

	/// <summary>
	/// Laid out as XINPUT_GAMEPAD.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct Gamepad
	{
		public const short LeftThumbDeadZone = 7849;

		public GamepadButtonFlags Buttons;
		public byte LeftTrigger;
		public byte RightTrigger;
		public short LeftThumbX;
		public short LeftThumbY;
		public short RightThumbX;
		public short RightThumbY;
	}

	/// <summary>
	/// Laid out as XINPUT_STATE.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct State
	{
		public uint PacketNumber;
		public Gamepad Gamepad;
	}

	public class Controller
	{
		private const uint ERROR_SUCCESS = 0;

		private readonly UserIndex userIndex;

		[DllImport("xinput1_4.dll")]
		private static extern uint XInputGetState(int dwUserIndex, out State pState);

		public Controller(UserIndex userIndex)
		{
			this.userIndex = userIndex;
		}

		public bool IsConnected
		{
			get { return GetState(out _); }
		}

		/// <summary>
		/// Answers false when no pad is connected at this index.
		/// </summary>
		public bool GetState(out State state)
		{
			return XInputGetState((int)userIndex, out state) == ERROR_SUCCESS;
		}
	}
}
