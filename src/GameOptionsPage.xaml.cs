/*
 * Builds the game settings screen the same way as the audio one: a column of buttons each tagged
 * with an Option, a value label that follows the focused button, and Left/Right stepping through
 * values. Two options are on/off and are stored as booleans, and the language option stores its
 * position in a fixed list of language names. Changes set the static AreOptionsChanged flag, and
 * leaving through the Back button, a gamepad Cancel or a Back navigation saves the profile when
 * the flag is set. When the saved language maps to a UI culture other than the current one, the
 * launcher switches language and replaces its main window with a new one.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using W3Launcher.Properties;
using Button = System.Windows.Controls.Button;
using Canvas = System.Windows.Controls.Canvas;
using Grid = System.Windows.Controls.Grid;
using Label = System.Windows.Controls.Label;
using MessageBox = System.Windows.MessageBox;
using Page = System.Windows.Controls.Page;
using Point = System.Windows.Point;
using Thickness = System.Windows.Thickness;
using Visibility = System.Windows.Visibility;

#endregion

namespace W3Launcher
{
    /// <summary>
    ///     Interaction logic for GameOptionsPage.xaml
    /// </summary>
    public partial class GameOptionsPage
    {
        /// <summary>
        /// Static and shared by every instance of this page; any value step sets it, and
        /// OnNavigateBack reads it.
        /// </summary>
        public static bool AreOptionsChanged { get; private set; }

        #region Private Variables

        /// <summary>
        /// Played after each value step.
        /// </summary>
        private readonly SoundEffect SfxSwoosh = new SoundEffect( SoundPlayer.Type.SFX, "page.wav", 1f );

        #endregion

        // Initializes a new instance of the GameOptionsPage class.
        public GameOptionsPage()
        {
            // Must run before InitializeOptions, which fills StackPanelOptions, a control created
            // from the XAML.
            InitializeComponent();

            // Create the options
            InitializeOptions();

            // Lays the page out before it is shown, so Button_GotFocus can use ActualHeight and
            // Canvas coordinates.
            Measure( new System.Windows.Size( double.PositiveInfinity, double.PositiveInfinity ) );
            Arrange( new Rect( 0, 0, DesiredSize.Width, DesiredSize.Height ) );
            // Once loaded, moves keyboard focus to the next focusable element so that input has a
            // target.
            Loaded += (sender, e) => MoveFocus( new TraversalRequest( FocusNavigationDirection.Next ) );

            // A gamepad Cancel press saves pending changes the same way the Back button does,
            // including the language switch.
            MainWindow.GameButtonCommandHandler onGameButtonCommand = delegate(GamepadButton.GamepadButtonInput input)
            {
                if ( input == GamepadButton.GamepadButtonInput.Button_Cancel )
                {
                    OnNavigateBack();
                }
            };

            // Captured at construction, so the handler stays on the frame that hosted the page
            // when it was built.
            var navigation = MainWindow.Instance.Frame.NavigationService;
            // Only Back navigations trigger the save.
            NavigatingCancelEventHandler onNavigating = (sender, e) =>
            {
                if ( e.NavigationMode == NavigationMode.Back )
                    OnNavigateBack();
            };

            // Both are attached only while the page is shown, so a page that was left or whose
            // window was closed neither saves again nor is kept alive by the static event.
            Loaded += (sender, e) => { MainWindow.GameButtonCommandExecuted += onGameButtonCommand; navigation.Navigating += onNavigating; };
            Unloaded += (sender, e) => { MainWindow.GameButtonCommandExecuted -= onGameButtonCommand; navigation.Navigating -= onNavigating; };
        }

        /// <summary>
        /// Builds the three option buttons from top to bottom in call order, and Reset calls it
        /// again after clearing the panel.
        /// </summary>
        private void InitializeOptions()
        {
            AddDisableLauncherOption();
            AddSubtitlesOption();
            AddLanguageOption();
        }

        #region Options

        #region Add Options

        /// <summary>
        /// Creates a button named after the Option with the Option in its Tag, which is how the
        /// focus, selection and reset code find the Option again.
        /// </summary>
        private void AddOption( Option option )
        {
            var button = new Button();
            button.Margin = new Thickness( 0, 0, 0, 0 );
            button.Content = option.Name;
            button.Tag = option;
            button.GotFocus += Button_GotFocus;
            button.LostFocus += Button_LostFocus;
            StackPanelOptions.Children.Add( button );
        }

        private void AddDisableLauncherOption()
        {
            // A two-state option that starts from the stored DisableLauncher flag.
            var option = Option.CreateBooleanOption(W3Launcher.Properties.Resources.DisableLauncher, SettingsProfileFile.GameSettings.DisableLauncher );
            option.OptionValueChanged += DisableLauncher_OptionValueChanged;
            AddOption( option );
        }

        private void DisableLauncher_OptionValueChanged( Option option )
        {
            // Writes the Option's state back as a bool through ToBoolean.
            SettingsProfileFile.GameSettings.DisableLauncher = option.ToBoolean();
        }

        private void AddSubtitlesOption()
        {
            var option = Option.CreateBooleanOption(W3Launcher.Properties.Resources.Subtitles, SettingsProfileFile.GameSettings.Subtitles );
            option.OptionValueChanged += Subtitles_OptionValueChanged;
            AddOption( option );
        }

        private void Subtitles_OptionValueChanged( Option option )
        {
            SettingsProfileFile.GameSettings.Subtitles = option.ToBoolean();
        }

        private void AddLanguageOption()
        {
            // Each name's position is the number stored in GameSettings.Language and later cast to
            // SteamLanguages in OnNavigateBack, so inserting or reordering entries changes what
            // every stored number means.
            string[] languages = new string[]
            {
                "English",
                "简体中文",
                "繁體中文",
                "čeština",
                "Français",
                "Deutsch",
                "Italiano",
                "日本語",
                "한국어",
                "Polski",
                "Português-Brasil",
                "Русский",
                "Español-España",
                "Español-Latinoamérica"
            };

            var option = Option.CreateIntegralOption(W3Launcher.Properties.Resources.LanguageWord, SettingsProfileFile.GameSettings.Language, languages );
            option.OptionValueChanged += Language_OptionValueChanged;
            AddOption( option );
        }

        private void Language_OptionValueChanged( Option option )
        {
            // Stores the position in the list above, so the first entry is stored as 0.
            SettingsProfileFile.GameSettings.Language = option.CurrentIndex;
        }

        #endregion

        #region Enumerate Options

        /// <summary>
        /// Lazily yields each Button child that carries an Option in its Tag. It reads the panel as
        /// it goes, so callers must finish before changing the panel.
        /// </summary>
        public IEnumerable<Tuple<Button, Option>> EnumerateButtonOptions()
        {
            for ( int i = 0; i < StackPanelOptions.Children.Count; i++ )
            {
                var button = StackPanelOptions.Children[i] as Button;
                if ( button == null )
                    continue;

                var option = button.Tag as Option;
                if ( option == null )
                    continue;

                yield return Tuple.Create( button, option );
            }
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Centres the shared value label vertically on the focused button. A button centred at
        /// Y=120 in Canvas coordinates with a label 30 high gives a top margin of 105.
        /// </summary>
        private void Button_GotFocus( object sender, RoutedEventArgs e )
        {
            var button = sender as Button;
            if ( button == null )
                return;

            var option = button.Tag as Option;
            if ( option == null )
                return;

            Point point = button.TransformToAncestor( Canvas ).Transform( new Point( 0.0, button.ActualHeight * 0.5 ) );
            Thickness margin = LabelOptionValue.Margin;
            margin.Top = point.Y - LabelOptionValue.ActualHeight * 0.5;
            LabelOptionValue.Margin = margin;
            LabelOptionValue.Visibility = Visibility.Visible;

            UpdateLabelOptionValue( option );
        }

        /// <summary>
        /// Hides the label until an option button gets focus again.
        /// </summary>
        private void Button_LostFocus( object sender, RoutedEventArgs e )
        {
            LabelOptionValue.Visibility = Visibility.Hidden;
        }

        #endregion

        #region Methods

        private void UpdateLabelOptionValue( Option option )
        {
            LabelValue.Content = option.GetCurrentValue();
        }

        #endregion
        #endregion

        /// <summary>
        /// Called when we are navigating Back.
        /// </summary>
        private void OnNavigateBack()
        {
            // The save comes first, so the profile is written even when the language step below
            // returns early.
            if (AreOptionsChanged)
            {
                SettingsProfileFile.Instance.Save();

                // A reset leaves no language stored (-1); the launcher keeps its own language
                // until the next start picks one.
                if (SettingsProfileFile.GameSettings.Language == -1)
                    return;

                // The launcher follows the game language, casting the stored position directly to
                // SteamLanguages.
                LauncherSettings.Instance.Language = (SteamLanguages)SettingsProfileFile.GameSettings.Language;
                // Rebuilds the window only when the culture mapped from that language differs by
                // name from the default UI culture, so saving with the language unchanged keeps
                // the current window.
                if (CultureInfo.DefaultThreadCurrentUICulture.Name != App.Language2Culture[(SteamLanguages)SettingsProfileFile.GameSettings.Language] )
                {
                    // Runs before the new window is constructed, so whatever it sets is already in
                    // place when that window builds its content.
                    App.SetApplicationLanguage();
                    // Held in a local before the new window exists, so the window closed is the
                    // old one even if constructing MainWindow replaces MainWindow.Instance.
                    // Showing the new window before closing the old keeps one window open
                    // throughout, which matters under WPF's default shutdown-on-last-window mode.
                    var mainWin = MainWindow.Instance;
                    new MainWindow().Show();
                    mainWin.Close();
                }
            }
        }

        #region Events

        #region Gamepad Events

        /// <summary>
        /// Any answer other than Yes changes nothing. On Yes, it detaches handlers and releases
        /// Options while the buttons are still in the panel, then clears the panel, resets the
        /// profile and rebuilds the options from the reset values.
        /// </summary>
        private void OnGameButtonClick_Reset( object sender, EventArgs e )
        {
            var result = W3MessageBox.ShowAsMessageBox(W3Launcher.Properties.Resources.TitleReset, W3Launcher.Properties.Resources.MessageReset, W3MessageBox.W3Buttons.YesNo);

            if ( result != W3MessageBox.W3DialogResult.Yes )
                return;

            //Keep focus on button since we are going to be moving the options around
            ButtonReset.HitButton.Focus();

            foreach ( var pair in EnumerateButtonOptions() )
            {
                pair.Item1.GotFocus -= Button_GotFocus;
                pair.Item1.LostFocus -= Button_LostFocus;
                pair.Item2.Release();
            }

            StackPanelOptions.Children.Clear();

            // Must precede InitializeOptions so the new Options start from the reset settings.
            SettingsProfileFile.Reset();

            InitializeOptions();
        }

        /// <summary>
        /// Saves, and may switch the language, before leaving for the splash page.
        /// </summary>
        private void OnGameButtonClick_Back( object sender, EventArgs e )
        {
            OnNavigateBack();

            MainWindow.Instance.NavigateToSplash();
        }

        #endregion

        #region Input Events

        /// <summary>
        /// Returns the focused button's Option, or null when keyboard focus is anywhere else.
        /// </summary>
        private Option GetSelectedOption()
        {
            var button = Keyboard.FocusedElement as Button;
            if ( button == null )
                return null;

            var option = button.Tag as Option;
            if ( option == null )
                return null;

            return option;
        }

        /// <summary>
        /// Tunnels ahead of the focused button, and marks an arrow key handled only when it changed
        /// an option, so otherwise the key keeps its usual behaviour.
        /// </summary>
        private void Grid_PreviewKeyDown( object sender, KeyEventArgs e )
        {
            if ( e.Key == Key.Right )
            {
                if ( SelectNextValue() )
                    e.Handled = true;
            }
            else if ( e.Key == Key.Left )
            {
                if ( SelectPreviousValue() )
                    e.Handled = true;
            }
        }

        /// <summary>
        /// Steps the focused Option forward, refreshes the label, marks the page changed and plays
        /// the swoosh; it returns false without acting when no option button has focus.
        /// </summary>
        private bool SelectNextValue()
        {
            var option = GetSelectedOption();
            if ( option == null )
                return false;

            option.NextOptionValue();

            UpdateLabelOptionValue( option );

            AreOptionsChanged = true;

            UpdateLabelOptionValue( option );
            SfxSwoosh.Play();

            return true;
        }

        /// <summary>
        /// Mirrors SelectNextValue but steps backward.
        /// </summary>
        private bool SelectPreviousValue()
        {
            var option = GetSelectedOption();
            if (option == null)
                return false;

            option.PreviousOptionValue();

            UpdateLabelOptionValue(option);

            AreOptionsChanged = true;

            SfxSwoosh.Play();

            return true;
        }

        /// <summary>
        /// The on-screen arrows act on the option button that holds keyboard focus, and the
        /// returned bool is ignored.
        /// </summary>
        private void OnValueLeftButtonClick( object sender, RoutedEventArgs e )
        {
            SelectPreviousValue();
        }

        private void OnValueRightButtonClick( object sender, RoutedEventArgs e )
        {
            SelectNextValue();
        }

        #endregion
        #endregion
    }
}
