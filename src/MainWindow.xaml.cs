/*
 * Runs the launcher's main window, which hosts four pages in a frame. It may launch the game at
 * once on a "/nolauncher" argument or a setting, warns when the minimum specs are not met, and
 * polls the Steam and XInput pads every 50 ms. Mimic methods send keys wrapped in Right Ctrl
 * presses, and the keyboard handlers treat a held Right Ctrl as ModifiedKeyboard input. Ctrl+B/X/S
 * run the cancel, reset and start commands, which are relayed through GameButtonCommandExecuted.
 * IgnoreFocusSfx counts upcoming focus changes that play no click.
 */
using System.Windows;
using System.Windows.Input;
using WindowsInput.Native;
using Steamworks;
using WindowsInput;
using System;
using System.Linq;
using System.Globalization;
using System.Windows.Navigation;
using System.IO;
using SharpDX.XInput;

namespace W3Launcher
{
	public partial class MainWindow : Window
	{
		private Action2KeyboardWrapper XInputWrapper;
		public ActionDeviceSteamController SteamControllerDevice { get; private set; }
		private Action2KeyboardWrapper SteamInputWrapper;
		private readonly InputSimulator InputSimulator = new InputSimulator();

		public delegate void GameButtonCommandHandler(GamepadButton.GamepadButtonInput input);
		public static event GameButtonCommandHandler GameButtonCommandExecuted;

		public delegate void WindowUpdateTickHandler();
		public static event WindowUpdateTickHandler WindowUpdateTick;

		public static MainWindow Instance { get; private set; }

		public static RoutedCommand ButtonCommand_Cancel = new RoutedCommand();
		public static RoutedCommand ButtonCommand_Reset = new RoutedCommand();
		public static RoutedCommand ButtonCommand_Start = new RoutedCommand();

		/// <summary>
		/// The first argument differs between the two effects (SoundPlayer.Type.SFX and 16) and
		/// the last is a volume-like scale, so click plays at an eighth of swoosh's level.
		/// </summary>
		private SoundEffect SfxSwoosh = new SoundEffect(SoundPlayer.Type.SFX, "page.wav", 1.0f);
		private SoundEffect SfxClick = new SoundEffect(16, "click.wav", 0.125f);
		/// <summary>
		/// Starting at 1 silences the first focus change after startup.
		/// </summary>
		private int IgnoreFocusSfx = 1;

		private SplashPage SplashPage;
		private GameOptionsPage GameOptionsPage;
		private VideoOptionsPage VideoOptionsPage;
		private AudioOptionsPage AudioOptionsPage;

		/// <summary>
		/// Because these are Ctrl gestures, a Right Ctrl press simulated around B, X or S also runs
		/// these commands.
		/// </summary>
		static MainWindow()
		{
			ButtonCommand_Cancel.InputGestures.Add(new KeyGesture(Key.B, ModifierKeys.Control));
			ButtonCommand_Reset.InputGestures.Add(new KeyGesture(Key.X, ModifierKeys.Control));
			ButtonCommand_Start.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control));
		}

		public MainWindow()
		{
			Instance = this;

			InitializeComponent();
			Title = W3Launcher.Properties.Resources.Launcher;

			SplashPage = new SplashPage();
			GameOptionsPage = new GameOptionsPage();
			VideoOptionsPage = new VideoOptionsPage();
			AudioOptionsPage = new AudioOptionsPage();

			// The comparison ignores case, so "/NoLauncher" matches too. Construction continues
			// after LaunchGame.
			if (Environment.GetCommandLineArgs()
						   .Contains("/nolauncher", StringComparer.Create(new CultureInfo("en-US"), true)) ||
				SettingsProfileFile.GameSettings.DisableLauncher)
			{
				SplashPage.LaunchGame();
			}

			// IsMet reads ComputerSpecs.Instance, whose fields are set only by GetDetails.
			if (!ComputerSpecs.Instance.MinSpecs.IsMet)
			{
				W3MessageBox.ShowAsMessageBox(W3Launcher.Properties.Resources.Warning, W3Launcher.Properties.Resources.MinimumSpecsNotMet);
			}

			NavigateToSplash();

			XInputWrapper = new Action2KeyboardWrapper(new ActionDeviceXInput());
			SteamControllerDevice = new ActionDeviceSteamController();
			SteamInputWrapper = new Action2KeyboardWrapper(SteamControllerDevice);
			// A pad connected at startup makes Gamepad the initial input type before any key or
			// mouse event arrives.
			if (XInputWrapper.IsConnected() || SteamInputWrapper.IsConnected())
			{
				LauncherSettings.Instance.LastInputType = InputType.Gamepad;
			}

			InitializeGamepadTimer();

			NavigationCommands.BrowseBack.InputGestures.Add(new KeyGesture(Key.Escape));
		}

		private void InitializeGamepadTimer()
		{
			var timer = new System.Windows.Threading.DispatcherTimer();
			timer.Tick += Timer_Tick;
			// 50 ms gives about 20 polls a second.
			timer.Interval = new TimeSpan(0, 0, 0, 0, 50);
			timer.Start();
			// A closed window, such as one replaced after a language change, stops polling, so
			// the pad's keys are not sent twice.
			Closed += (sender, e) => timer.Stop();
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			// Steam callbacks are pumped on this UI timer, and only when Steam was initialized.
			if (App.IsSteamInitialized) SteamAPI.RunCallbacks();

			SteamInputWrapper.ExecuteFrame();
			XInputWrapper.ExecuteFrame();

			// Only the first visible page in this order has its canvas redrawn on each tick.
			if (SplashPage.IsVisible) { SplashPage.Canvas.InvalidateVisual(); }
			else if (VideoOptionsPage.IsVisible) { VideoOptionsPage.Canvas.InvalidateVisual(); }
			else if (GameOptionsPage.IsVisible) { GameOptionsPage.Canvas.InvalidateVisual(); }
			else if (AudioOptionsPage.IsVisible) { AudioOptionsPage.Canvas.InvalidateVisual(); }

			if (WindowUpdateTick != null)
				WindowUpdateTick();
		}

		public void NavigateToSplash()
		{
			frame.Navigate(SplashPage);
		}

		public void NavigateToGameOptions()
		{
			frame.Navigate(GameOptionsPage);
		}

		public void NavigateToVideoOptions()
		{
			frame.Navigate(VideoOptionsPage);
		}

		public void NavigateToAudioOptions()
		{
			frame.Navigate(AudioOptionsPage);
		}

		private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}

		public void MimicKeyDown(VirtualKeyCode keyCode)
		{
			// Right Ctrl is released right after the key goes down, so only the press itself
			// carries the modifier.
			InputSimulator.Keyboard.KeyDown(VirtualKeyCode.RCONTROL);
			InputSimulator.Keyboard.KeyDown(keyCode);
			InputSimulator.Keyboard.KeyUp(VirtualKeyCode.RCONTROL);
		}

		public void MimicKeyUp(VirtualKeyCode keyCode)
		{
			InputSimulator.Keyboard.KeyDown(VirtualKeyCode.RCONTROL);
			InputSimulator.Keyboard.KeyUp(keyCode);
			InputSimulator.Keyboard.KeyUp(VirtualKeyCode.RCONTROL);
		}

		/// <summary>
		/// Every step goes through MimicKeyDown or MimicKeyUp, so each press and release gets its
		/// own Right Ctrl wrap.
		/// </summary>
		public void MimicCommandShortcut(VirtualKeyCode keyCode)
		{
			MimicKeyDown(VirtualKeyCode.RCONTROL);
			MimicKeyDown(keyCode);
			MimicKeyUp(keyCode);
			MimicKeyUp(VirtualKeyCode.RCONTROL);
		}

		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			// The Right Ctrl key itself is skipped, so a simulated modifier alone never changes
			// LastInputType.
			if (e.Key == Key.RightCtrl)
				return;

			bool isRightCtrlPressed = Keyboard.IsKeyDown(Key.RightCtrl);
			LauncherSettings.Instance.LastInputType = isRightCtrlPressed ? InputType.ModifiedKeyboard : InputType.Keyboard;
		}

		private void Window_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.RightCtrl)
				return;

			bool isRightCtrlPressed = Keyboard.IsKeyDown(Key.RightCtrl);
			LauncherSettings.Instance.LastInputType = isRightCtrlPressed ? InputType.ModifiedKeyboard : InputType.Keyboard;
		}

		private void CommandBinding_Executed_Cancel(object sender, ExecutedRoutedEventArgs e)
		{
			if (GameButtonCommandExecuted != null)
				GameButtonCommandExecuted(GamepadButton.GamepadButtonInput.Button_Cancel);
		}

		private void CommandBinding_Executed_Reset(object sender, ExecutedRoutedEventArgs e)
		{
			if (GameButtonCommandExecuted != null)
				GameButtonCommandExecuted(GamepadButton.GamepadButtonInput.Button_Reset);
		}

		private void CommandBinding_Executed_Start(object sender, ExecutedRoutedEventArgs e)
		{
			if (GameButtonCommandExecuted != null)
				GameButtonCommandExecuted(GamepadButton.GamepadButtonInput.Button_Start);
		}

		/// <summary>
		/// Hooked only after the first render, so the NavigateToSplash call in the constructor
		/// plays no swoosh and its focus changes play no click.
		/// </summary>
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			frame.Navigating += Frame_Navigating;
			PreviewGotKeyboardFocus += MainWindow_PreviewGotKeyboardFocus;
			Activated += MainWindow_Activated;
		}

		public System.Windows.Controls.Frame Frame
		{
			get
			{
				return frame;
			}
		}

		/// <summary>
		/// Each focus change uses up one silent count. For example, after a navigation (+2) and an
		/// activation (+1), the next three focus changes are silent and the fourth clicks.
		/// </summary>
		private void MainWindow_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			if (IgnoreFocusSfx > 0)
			{
				IgnoreFocusSfx--;
				return;
			}

			SfxClick.Play();
		}

		private void MainWindow_Activated(object sender, EventArgs e)
		{
			// Activation adds one silent focus change and restarts the mouse count.
			IgnoreFocusSfx++;
			MouseMoveCounter = 0;
		}

		private int MouseMoveCounter = 0;

		private void Window_MouseMove(object sender, MouseEventArgs e)
		{
			// Mouse becomes the input type only on the sixth move counted since the last reset, so
			// small jitter after typing does not switch it.
			if (++MouseMoveCounter > 5)
			{
				MouseMoveCounter = 0;
				LauncherSettings.Instance.LastInputType = InputType.Mouse;
			}
		}

		private void Frame_Navigating(object sender, NavigatingCancelEventArgs e)
		{
			// Navigation allows for two focus changes without a click and plays the swoosh
			// instead.
			IgnoreFocusSfx += 2;
			SfxSwoosh.Play();
			MouseMoveCounter = 0;
		}
	}
}
