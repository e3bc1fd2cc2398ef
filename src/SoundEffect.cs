using System;
using System.IO;
using System.Windows.Media;

namespace W3Launcher
{
	public static class SoundPlayer
	{
		/// <summary>
		/// The kinds of sound that callers name; the launcher's other effects pass their number.
		/// </summary>
		public static class Type
		{
			public const int SFX = 4;
		}
	}

	/// <summary>
	/// A wav from the Sounds folder beside the program, played at a volume from 0 to 1.
	/// </summary>
	public class SoundEffect
	{
		private readonly MediaPlayer Player = new MediaPlayer();

		/// <param name="type">The kind of sound (SoundPlayer.Type); playback is the same for each.</param>
		public SoundEffect(int type, string fileName, float volume)
		{
			Player.Open(new Uri(Path.Combine(AppContext.BaseDirectory, "Sounds", fileName)));
			Player.Volume = volume;
		}

		public void Play()
		{
			Player.Position = TimeSpan.Zero;
			Player.Play();
		}
	}
}
