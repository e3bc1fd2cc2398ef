/*
 * Builds the paths of the files the launcher reads and writes. Each one sits under "My Games" and
 * the game's folder inside the user's Documents folder (SpecialFolder.Personal). The two profile
 * paths depend on whether Steam was initialized: with Steam they include the user's Steam ID, and
 * without it they use a fixed "temporaryprofile" folder.
 */
using System;
using System.IO;
using Steamworks;

namespace W3Launcher
{
	class LauncherPaths
	{
		public static readonly string CompanyName = "zenriNo";
		public static readonly string GameName = "Mafia II Definitive Edition";
		/// <summary>
		/// The game's executable, in the launcher's own folder.
		/// </summary>
		public static readonly string GameExecutableName = "Game.exe";

		public static string GetAppDataDirectoryForGame()
		{
			return Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.Personal),
				"My Games",
				GameName);
		}

		public static string GetVideoConfigPath()
		{
			return Path.Combine(
				GetAppDataDirectoryForGame(), "Saves", "videoconfig.cfg");
		}

		public static string GetMiscLauncherConfigPath()
		{
			return Path.Combine(
				GetAppDataDirectoryForGame(), "Saves", "launcherconfig.cfg");
		}

		public static string GetVideoProfilePath()
		{
			var saveFolder = GetAppDataDirectoryForGame();

			// SteamUser is called only when the Steam API is running, since it gives no user ID
			// otherwise.
			if (App.IsSteamInitialized)
			{
				var steamId = SteamUser.GetSteamID();
				// m_SteamID is a 64-bit number written in decimal, giving
				// Data\profiles\<digits>\settings.xml.
				return Path.Combine(saveFolder, "Data", "profiles",
					steamId.m_SteamID.ToString(), "settings.xml");
			}
			else
			{
				return Path.Combine(saveFolder, "Data", "profiles",
					"temporaryprofile", "settings.xml");
			}
		}

		public static string GetLanguageProfilePath()
		{
			var saveFolder = GetAppDataDirectoryForGame();

			if (App.IsSteamInitialized)
			{
				var steamId = SteamUser.GetSteamID();
				// Here the Steam ID folder comes directly under Data, ahead of profiles and
				// temporaryprofile.
				return Path.Combine(saveFolder, "Data", steamId.m_SteamID.ToString(), "profiles",
					"temporaryprofile", "profile_language.pf");
			}
			else
			{
				return Path.Combine(saveFolder, "Data", "profiles",
					"temporaryprofile", "profile_language.pf");
			}
		}
	}
}
