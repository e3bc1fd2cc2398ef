using System;
using System.Windows;

namespace W3Launcher
{
	/// <summary>
	/// A button that also answers one of MainWindow's commands (a pad's button or its Ctrl
	/// shortcut), with a prompt for that input beside its caption.
	/// </summary>
	public partial class GamepadButton
	{
		public enum GamepadButtonInput
		{
			/// <summary>
			/// Answers no command.
			/// </summary>
			None,
			Button_Cancel,
			Button_Reset,
			Button_Start,
		}

		/// <summary>
		/// Raised when HitButton is clicked, and when its input's command comes while the button
		/// is visible and enabled.
		/// </summary>
		public event EventHandler Click;

		public GamepadButtonInput Input { get; set; }

		public string UserFacingText
		{
			get { return TextBlockCaption.Text; }
			set { TextBlockCaption.Text = value; }
		}

		public GamepadButton()
		{
			InitializeComponent();

			Loaded += (sender, e) =>
			{
				MainWindow.GameButtonCommandExecuted += OnGameButtonCommandExecuted;
				LauncherSettings.Instance.LastInputTypeChanged += UpdatePrompt;
				UpdatePrompt(LauncherSettings.Instance.LastInputType);
			};
			Unloaded += (sender, e) =>
			{
				MainWindow.GameButtonCommandExecuted -= OnGameButtonCommandExecuted;
				LauncherSettings.Instance.LastInputTypeChanged -= UpdatePrompt;
			};
		}

		private void HitButton_Click(object sender, RoutedEventArgs e)
		{
			Click?.Invoke(this, EventArgs.Empty);
		}

		private void OnGameButtonCommandExecuted(GamepadButtonInput input)
		{
			if (input == Input && IsVisible && IsEnabled)
				Click?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// The pad's button after pad input, the keys after keyboard or mouse input.
		/// </summary>
		private void UpdatePrompt(InputType lastInputType)
		{
			bool pad = lastInputType == InputType.Gamepad || lastInputType == InputType.Controller
				|| lastInputType == InputType.ModifiedKeyboard;
			switch (Input)
			{
				case GamepadButtonInput.Button_Cancel:
					TextBlockPrompt.Text = pad ? "B" : "Ctrl+B";
					break;
				case GamepadButtonInput.Button_Reset:
					TextBlockPrompt.Text = pad ? "X" : "Ctrl+X";
					break;
				case GamepadButtonInput.Button_Start:
					TextBlockPrompt.Text = pad ? "Start" : "Ctrl+S";
					break;
			}
		}
	}
}
