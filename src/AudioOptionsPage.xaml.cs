/*
 * Builds the audio settings screen as a column of buttons, each tagged with an Option that holds
 * one setting's list of values and its current position. Focusing a button moves a shared value
 * label beside it, and Left/Right keys or the value arrows step the focused Option. Each Option's
 * value-changed handler here copies its new index into SettingsProfileFile.AudioSettings. Any step
 * sets the static AreOptionsChanged flag, and leaving through the Back button, a gamepad Cancel or
 * a Back navigation saves the profile only when that flag is set. Reset asks for confirmation,
 * tears the buttons down, resets the profile and builds them again from the reset values.
 */
#region

using System;
using System.Collections.Generic;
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
    ///     Interaction logic for AudioOptionsPage.xaml
    /// </summary>
    public partial class AudioOptionsPage
    {
        /// <summary>
        /// Static, so it is shared by every instance of this page and outlives a rebuilt page.
        /// SelectNextValue and SelectPreviousValue set it, and OnNavigateBack reads it to decide
        /// whether to save.
        /// </summary>
        public static bool AreOptionsChanged { get; private set; }

        #region Private Variables

        /// <summary>
        /// Played after each value step in SelectNextValue and SelectPreviousValue.
        /// </summary>
        private readonly SoundEffect SfxSwoosh = new SoundEffect( SoundPlayer.Type.SFX, "page.wav", 1f );

        #endregion

        // Initializes a new instance of the AudioOptionsPage class.
        public AudioOptionsPage()
        {
            // Must run before InitializeOptions, which adds buttons to StackPanelOptions, a
            // control created from the XAML here.
            InitializeComponent();

            // Create the options
            InitializeOptions();

            // Measures with no size limit and arranges at the desired size, so the page has a
            // layout before it is displayed; Button_GotFocus needs laid-out values for
            // ActualHeight and for the position relative to Canvas.
            Measure( new System.Windows.Size( double.PositiveInfinity, double.PositiveInfinity ) );
            Arrange( new Rect( 0, 0, DesiredSize.Width, DesiredSize.Height ) );

            // Once the page is loaded, moves keyboard focus forward to the next focusable element,
            // so arrow keys and gamepad input have a focused element from the start.
            Loaded += (sender, e) => MoveFocus( new TraversalRequest( FocusNavigationDirection.Next ) );

            // A gamepad Cancel press saves pending changes the same way the Back button does.
            MainWindow.GameButtonCommandHandler onGameButtonCommand = delegate(GamepadButton.GamepadButtonInput input)
            {
                if ( input == GamepadButton.GamepadButtonInput.Button_Cancel )
                {
                    OnNavigateBack();
                }
            };

            // Captured once at construction, so the Navigating handler stays on the frame that
            // hosted the page when it was built.
            var navigation = MainWindow.Instance.Frame.NavigationService;
            // Only Back navigations save; other navigation modes pass through without saving.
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
        /// Builds the five option buttons from top to bottom in call order, and Reset calls it
        /// again after clearing the panel. The four volume options share one array of 11 labels in
        /// which position j reads j*10 percent, so position 0 is "0%" and position 7 is "70%".
        /// </summary>
        private void InitializeOptions()
        {
            string[] percentage = new string[11];
            for ( int j = 0; j <= 10; ++j )
                percentage[j] = (j * 10) + "%";

            AddSfxVolumeOption( percentage );
            AddVoicesVolumeOption( percentage );
            AddMusicVolumeOption( percentage );
            AddRadioVolumeOption( percentage );
            AddQualityOption();
        }

        #region Options

        #region Add Options

        /// <summary>
        /// Wraps an Option in a plain button whose text is the option's name and whose Tag is the
        /// Option itself. EnumerateButtonOptions, Button_GotFocus and GetSelectedOption all find
        /// the Option again through Tag. OnGameButtonClick_Reset detaches the focus handlers
        /// attached here.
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

        private void AddSfxVolumeOption( string[] options )
        {
            // Starts from the stored SfxVolume and offers the 11 percentage labels.
            var option = Option.CreateIntegralOption(W3Launcher.Properties.Resources.SFXVolume, SettingsProfileFile.AudioSettings.SfxVolume, options );
            option.OptionValueChanged += SfxVolume_OptionValueChanged;
            AddOption( option );
        }

        /// <summary>
        /// Stores the Option's CurrentIndex rather than the label text.
        /// </summary>
        private void SfxVolume_OptionValueChanged( Option option )
        {
            SettingsProfileFile.AudioSettings.SfxVolume = option.CurrentIndex;
        }

        private void AddVoicesVolumeOption( string[] options )
        {
            // Same pattern as the SFX volume, with the stored VoicesVolume as the starting value.
            var option = Option.CreateIntegralOption(W3Launcher.Properties.Resources.VoicesVolume, SettingsProfileFile.AudioSettings.VoicesVolume, options );
            option.OptionValueChanged += VoicesVolume_OptionValueChanged;
            AddOption( option );
        }

        private void VoicesVolume_OptionValueChanged( Option option )
        {
            SettingsProfileFile.AudioSettings.VoicesVolume = option.CurrentIndex;
        }

        private void AddMusicVolumeOption( string[] options )
        {
            var option = Option.CreateIntegralOption(W3Launcher.Properties.Resources.MusicVolume, SettingsProfileFile.AudioSettings.MusicVolume, options );
            option.OptionValueChanged += MusicVolume_OptionValueChanged;
            AddOption( option );
        }

        private void MusicVolume_OptionValueChanged( Option option )
        {
            SettingsProfileFile.AudioSettings.MusicVolume = option.CurrentIndex;
        }

        private void AddRadioVolumeOption( string[] options )
        {
            // Same pattern again, with the stored RadioVolume as the starting value.
            var option = Option.CreateIntegralOption(W3Launcher.Properties.Resources.RadioVolume, SettingsProfileFile.AudioSettings.RadioVolume, options );
            option.OptionValueChanged += RadioVolume_OptionValueChanged;
            AddOption( option );
        }

        private void RadioVolume_OptionValueChanged( Option option )
        {
            SettingsProfileFile.AudioSettings.RadioVolume = option.CurrentIndex;
        }

        private void AddQualityOption()
        {
            // Only two labels, Med first and High second, so this setting steps between two
            // positions; the stored Quality value picks the starting one.
            var option = Option.CreateIntegralOption(W3Launcher.Properties.Resources.AudioQuality, SettingsProfileFile.AudioSettings.Quality, new string[]
            {
                W3Launcher.Properties.Resources.Med,
                W3Launcher.Properties.Resources.High
            } );
            option.OptionValueChanged += Quality_OptionValueChanged;
            AddOption( option );
        }

        private void Quality_OptionValueChanged( Option option )
        {
            SettingsProfileFile.AudioSettings.Quality = option.CurrentIndex;
        }

        #endregion

        #region Enumerate Options

        /// <summary>
        /// Lazily yields, in panel order, each child that is a Button with an Option in its Tag,
        /// and skips any other child instead of failing. It reads StackPanelOptions as it goes, so
        /// callers must finish the enumeration before they change the panel.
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
        /// Moves the shared value label so its vertical centre lines up with the focused button's
        /// centre. For example, a button centred at Y=120 in Canvas coordinates with a label 30
        /// high gives a top margin of 105, so the label spans 105 to 135. Buttons without an Option
        /// are ignored and leave the label as it is.
        /// </summary>
        private void Button_GotFocus( object sender, RoutedEventArgs e )
        {
            var button = sender as Button;
            if ( button == null )
                return;

            var option = button.Tag as Option;
            if ( option == null )
                return;

            // Takes the point halfway down the button's left edge and converts it to Canvas
            // coordinates, which requires the button to sit inside Canvas.
            Point point = button.TransformToAncestor( Canvas ).Transform( new Point( 0.0, button.ActualHeight * 0.5 ) );
            Thickness margin = LabelOptionValue.Margin;
            margin.Top = point.Y - LabelOptionValue.ActualHeight * 0.5;
            LabelOptionValue.Margin = margin;
            LabelOptionValue.Visibility = Visibility.Visible;

            UpdateLabelOptionValue( option );
        }

        /// <summary>
        /// Hides the label. An option button that gets focus next shows it again through
        /// Button_GotFocus, while focus anywhere else leaves it hidden.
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
            // Saves only if a value was stepped, so leaving without any change writes nothing.
            if (AreOptionsChanged)
                SettingsProfileFile.Instance.Save();
        }

        #region Events

        #region Gamepad Events

        /// <summary>
        /// Any answer other than Yes leaves everything unchanged. On Yes, it detaches each button's
        /// focus handlers and releases its Option while the buttons are still in the panel, because
        /// EnumerateButtonOptions finds them there. It then clears the panel, resets the profile
        /// and rebuilds the options from the reset values.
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

            // Must come before InitializeOptions, which reads the stored settings as starting
            // values for the new Options.
            SettingsProfileFile.Reset();

            InitializeOptions();
        }

        /// <summary>
        /// Saves any pending changes before leaving for the splash page.
        /// </summary>
        private void OnGameButtonClick_Back( object sender, EventArgs e )
        {
            OnNavigateBack();

            MainWindow.Instance.NavigateToSplash();
        }

        #endregion

        #region Input Events

        /// <summary>
        /// Returns the Option of the button that holds keyboard focus. It returns null when focus
        /// is on anything else, including a button without an Option.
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
        /// PreviewKeyDown tunnels, so this runs before the focused button handles the key. An arrow
        /// is marked handled only when it changed an option, so when focus is outside the option
        /// buttons Left and Right keep their usual behaviour.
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
        /// the swoosh. When no option button has focus it does nothing and returns false.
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
        /// The on-screen arrows act on whichever option button holds keyboard focus, and the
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
