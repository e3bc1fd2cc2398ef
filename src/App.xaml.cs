using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using Steamworks;

namespace W3Launcher
{
	/// <summary>
	/// The program's start: Steam, the player's settings and the language, then MainWindow.
	/// </summary>
	public partial class App : Application
	{
		public static bool IsSteamInitialized { get; private set; }

		public static readonly Dictionary<SteamLanguages, string> Language2Culture = new Dictionary<SteamLanguages, string>
		{
			{ SteamLanguages.english, "en-US" },
			{ SteamLanguages.schinese, "zh-CN" },
			{ SteamLanguages.tchinese, "zh-TW" },
			{ SteamLanguages.czech, "cs-CZ" },
			{ SteamLanguages.french, "fr-FR" },
			{ SteamLanguages.german, "de-DE" },
			{ SteamLanguages.italian, "it-IT" },
			{ SteamLanguages.japanese, "ja-JP" },
			{ SteamLanguages.koreana, "ko-KR" },
			{ SteamLanguages.polish, "pl-PL" },
			{ SteamLanguages.brazilian, "pt-BR" },
			{ SteamLanguages.russian, "ru-RU" },
			{ SteamLanguages.spanish, "es-ES" },
			{ SteamLanguages.latam, "es-MX" },
		};

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

			IsSteamInitialized = SteamAPI.Init();
			// ProcessExit also comes when LaunchGame ends the launcher through Environment.Exit,
			// which skips Application.Exit.
			if (IsSteamInitialized)
				AppDomain.CurrentDomain.ProcessExit += (sender, args) => SteamAPI.Shutdown();

			// A dialog shown before MainWindow exists, such as Load's error for a corrupt file,
			// must not end the program when it closes.
			ShutdownMode = ShutdownMode.OnExplicitShutdown;
			SettingsProfileFile.Instance.Load();

			// -1 means no language was stored yet.
			if (SettingsProfileFile.GameSettings.Language == -1)
			{
				SteamLanguages language;
				if (!IsSteamInitialized || !Enum.TryParse(SteamApps.GetCurrentGameLanguage(), out language))
					language = SteamLanguages.english;
				SettingsProfileFile.GameSettings.Language = (int)language;
			}
			LauncherSettings.Instance.Language = (SteamLanguages)SettingsProfileFile.GameSettings.Language;
			SetApplicationLanguage();

			new MainWindow().Show();
			ShutdownMode = ShutdownMode.OnLastWindowClose;
		}

		public static void SetApplicationLanguage()
		{
			var culture = new CultureInfo(Language2Culture[LauncherSettings.Instance.Language]);
			CultureInfo.DefaultThreadCurrentUICulture = culture;
			CultureInfo.CurrentUICulture = culture;
		}
	}
}
