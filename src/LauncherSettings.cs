/*
 * Holds launcher-wide UI state, the chosen language and the last input type, on one shared
 * instance. Both are WPF dependency properties, so XAML can bind to them. Each setter compares
 * before storing and raises a plain event only when the value actually changes.
 */
using System.Windows;

namespace W3Launcher
{
	public class LauncherSettings : DependencyObject
	{
		public delegate void LanguageChangedHandler(SteamLanguages language);
		public delegate void LastInputTypeChangedHandler(InputType lastInputType);

		public event LanguageChangedHandler LanguageChanged;
		public event LastInputTypeChangedHandler LastInputTypeChanged;

		public static readonly LauncherSettings Instance = new LauncherSettings();
		/// <summary>
		/// Registered with empty metadata, so before any set the value is the enum's default, the
		/// member numbered 0.
		/// </summary>
		static readonly DependencyProperty LanguageProperty = DependencyProperty.Register("Language", typeof(SteamLanguages), typeof(LauncherSettings), new UIPropertyMetadata());
		static readonly DependencyProperty LastInputTypeProperty = DependencyProperty.Register("LastInputType", typeof(InputType), typeof(LauncherSettings), new UIPropertyMetadata());

		/// <summary>
		/// The private constructor makes Instance the only object of this type.
		/// </summary>
		private LauncherSettings() { }

		public SteamLanguages Language
		{
			get
			{
				return (SteamLanguages)GetValue(LanguageProperty);
			}
			set
			{
				// Repeated mouse moves assigning Mouse raise LastInputTypeChanged only once.
				if (Language != value)
				{
					SetValue(LanguageProperty, value);
					LanguageChanged?.Invoke(value);
				}
			}
		}

		public InputType LastInputType
		{
			get
			{
				return (InputType)GetValue(LastInputTypeProperty);
			}
			set
			{
				if (LastInputType != value)
				{
					SetValue(LastInputTypeProperty, value);
					LastInputTypeChanged?.Invoke(value);
				}
			}
		}
	}
}
