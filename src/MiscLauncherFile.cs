/*
 * Holds three launcher settings in a process-wide Instance and stores them as one line of
 * space-separated integers. LoadLauncherFile reads tokens by position in the same order
 * SaveLauncherFile writes them: subtitles, disable-launcher, then surround sound. A missing file,
 * an empty file or a short line leaves the other fields as they were.
 */
using System;
using System.Linq;
using System.IO;

namespace W3Launcher
{
	class MiscLauncherFile
	{
		public static MiscLauncherFile Instance = new MiscLauncherFile();

		public bool DisableLauncher;
		public bool Subtitles;
		public Int32 SurroundSound;

		public MiscLauncherFile()
		{
			DisableLauncher = false;
			Subtitles = false;
			SurroundSound = 0;
		}

		/// <summary>
		/// The finalizer saves only while this object is still Instance, so an object that Reset
		/// replaced, or any other one, never writes its stale values over the file.
		/// </summary>
		~MiscLauncherFile()
		{
			if ( ReferenceEquals( Instance, this ) )
				SaveLauncherFile();
		}

		public static void Reset()
		{
			Instance = new MiscLauncherFile();
		}

		public void LoadLauncherFile()
		{
			string filepath = LauncherPaths.GetMiscLauncherConfigPath();
			if ( File.Exists( filepath ) )
			{
				string [] lines = System.IO.File.ReadAllLines( filepath );

				if ( lines.Count() > 0 )
				{
					// Split() with no arguments splits on whitespace, and only the first line is
					// read.
					string [] tokens = lines.First().Split();

					int index = 0;

					AssignBool( tokens, index++, ref Subtitles );
					AssignBool( tokens, index++, ref DisableLauncher );
					AssignInteger( tokens, index++, ref SurroundSound );
				}
			}
		}

		public void SaveLauncherFile()
		{
			string content = string.Format( "{0} {1} {2}"
				, Convert.ToInt32( Subtitles )
				, Convert.ToInt32( DisableLauncher ) 
				, SurroundSound );

			string filePath = LauncherPaths.GetMiscLauncherConfigPath();
			string targetDirectory = System.IO.Path.GetDirectoryName( filePath );

			try
			{
				System.IO.Directory.CreateDirectory( targetDirectory );
				System.IO.File.WriteAllText( filePath, content ); 
			}
			catch
			{
				// Any failure to create the directory or write the file is shown in a message box
				// and is not thrown.
				W3MessageBox.ShowAsMessageBox( W3Launcher.Properties.Resources.Error, W3Launcher.Properties.Resources.ErrorVideoConfig );
			}
		}

		private void AssignBool( string [] tokens, int index, ref bool boolField )
		{
			if ( index >= 0 && index < tokens.Length )
			{
				string s = tokens [ index ];
				int intValue = 0;
				// A token that is not an integer leaves the flag unchanged, and any nonzero value
				// means true.
				if ( Int32.TryParse( s, out intValue ) )
				{
					boolField = ( intValue != 0 ) ? true : false;
				}
			}
		}

		private void AssignInteger( string [] tokens, int index, ref int intField )
		{
			if ( index >= 0 && index < tokens.Length )
			{
				string s = tokens [ index ];
				// Unlike AssignBool, a failed parse still writes, because TryParse sets its out
				// value to 0, so a bad third token resets SurroundSound to 0.
				int.TryParse( s, out intField );
			}
		}
	}
}
