using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace W3Launcher
{
	/// <summary>
	/// The first page: start the game, open an options page or leave.
	/// </summary>
	public partial class SplashPage
	{
		public SplashPage()
		{
			InitializeComponent();

			// Puts focus on the first button once the page has loaded.
			Loaded += (sender, e) => MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
		}

		/// <summary>
		/// Starts the game from the launcher's own folder and ends the launcher at once, so nothing
		/// more of it shows. Where the game is missing or fails to start, the launcher stays open.
		/// </summary>
		public void LaunchGame()
		{
			try
			{
				Process.Start(new ProcessStartInfo
				{
					FileName = Path.Combine(AppContext.BaseDirectory, LauncherPaths.GameExecutableName),
					WorkingDirectory = AppContext.BaseDirectory,
					UseShellExecute = false,
				});
			}
			catch (Exception)
			{
				W3MessageBox.ShowAsMessageBox(Properties.Resources.Error, Properties.Resources.ErrorFindGame);
				return;
			}

			Environment.Exit(0);
		}

		private void OnGameButtonClick_Start(object sender, EventArgs e)
		{
			LaunchGame();
		}

		private void OnButtonClick_GameOptions(object sender, RoutedEventArgs e)
		{
			MainWindow.Instance.NavigateToGameOptions();
		}

		private void OnButtonClick_VideoOptions(object sender, RoutedEventArgs e)
		{
			MainWindow.Instance.NavigateToVideoOptions();
		}

		private void OnButtonClick_AudioOptions(object sender, RoutedEventArgs e)
		{
			MainWindow.Instance.NavigateToAudioOptions();
		}

		private void OnButtonClick_Exit(object sender, RoutedEventArgs e)
		{
			MainWindow.Instance.Close();
		}
	}
}
