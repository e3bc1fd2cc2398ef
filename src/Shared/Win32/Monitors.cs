using System.Runtime.InteropServices;

namespace Shared.Win32
{
	/// <summary>
	/// The display modes of a monitor, through user32.
	/// </summary>
	public static class Monitors
	{
		/// <summary>
		/// Laid out as Windows' DEVMODEW, with the display fields of its unions.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct DEVMODE
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string dmDeviceName;
			public short dmSpecVersion;
			public short dmDriverVersion;
			public short dmSize;
			public short dmDriverExtra;
			public int dmFields;
			public int dmPositionX;
			public int dmPositionY;
			public int dmDisplayOrientation;
			public int dmDisplayFixedOutput;
			public short dmColor;
			public short dmDuplex;
			public short dmYResolution;
			public short dmTTOption;
			public short dmCollate;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string dmFormName;
			public short dmLogPixels;
			public int dmBitsPerPel;
			public int dmPelsWidth;
			public int dmPelsHeight;
			public int dmDisplayFlags;
			public int dmDisplayFrequency;
			public int dmICMMethod;
			public int dmICMIntent;
			public int dmMediaType;
			public int dmDitherType;
			public int dmReserved1;
			public int dmReserved2;
			public int dmPanningWidth;
			public int dmPanningHeight;
		}

		public struct Resolution
		{
			public int X;
			public int Y;
		}

		[DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "EnumDisplaySettingsW")]
		private static extern bool EnumDisplaySettingsNative(string deviceName, int modeNum, ref DEVMODE devMode);

		/// <summary>
		/// Reads mode modeNum of the device (null: the current display device) into devMode;
		/// false once no mode has that number.
		/// </summary>
		public static bool EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE devMode)
		{
			// The API reads dmSize to know which version of the structure it is given.
			devMode.dmSize = (short)Marshal.SizeOf<DEVMODE>();
			return EnumDisplaySettingsNative(deviceName, modeNum, ref devMode);
		}
	}
}
