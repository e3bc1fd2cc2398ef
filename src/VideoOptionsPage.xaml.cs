/*
 * Builds the video settings page as a vertical list of buttons, each tagged with an Option that
 * maps one field of SettingsProfileFile to a list of display strings. InitializeOptions creates
 * the options in a fixed order, and the handler attached to each option's OptionValueChanged event
 * writes the chosen index or flag back into the settings. Left and right keys or the arrow buttons
 * step the focused option's value, set AreOptionsChanged and refresh a value label that follows
 * the focused button. The global preset enables the detailed options only when it is Custom, and
 * leaving by back navigation, the gamepad cancel button or the Back button saves the profile if
 * anything changed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Linq;
using W3Launcher.Specs;
using Shared.Win32;

namespace W3Launcher
{
    /// <summary>
    /// Interaction logic for VideoOptionsPage.xaml
    /// </summary>
    public partial class VideoOptionsPage : Page
    {
        /// <summary>
        /// Only value steps set this. It is static and nothing in this class clears it, so once
        /// true it stays true for later instances of the page as well.
        /// </summary>
        public static bool AreOptionsChanged { get; private set; }
        /// <summary>
        /// Position of Custom in the preset list, set in AddGlobalQualityOption and read by
        /// UpdateGlobalQuality.
        /// </summary>
        private static int GlobalQualityCustomIndex = 0;

        /// <summary>
        /// Played after each value step.
        /// </summary>
        SoundEffect SfxSwoosh = new SoundEffect(SoundPlayer.Type.SFX, "page.wav", 1);

        public VideoOptionsPage()
        {
            this.InitializeComponent();
            // Runs before InitializeOptions, which reads the GPU list for the GPU option and its
            // names.
            ComputerSpecs.Instance.GetDetails();

            InitializeOptions();

            //To set the focus correctly set the size of the last elements correctly
            Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Arrange(new Rect(0, 0, DesiredSize.Width, DesiredSize.Height));

            // Moves keyboard focus to the first focusable element once the page is loaded, so
            // arrow keys work at once without a click.
            Loaded += (sender, e) =>
            {
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            };

            // The gamepad cancel button saves like back navigation but does not navigate itself.
            MainWindow.GameButtonCommandHandler onGameButtonCommand = (input) =>
            {
                if (input == GamepadButton.GamepadButtonInput.Button_Cancel)
                {
                    OnNavigateBack();
                }
            };

            // Kept in a local so the same service is later unsubscribed in Unloaded.
            var navigation = MainWindow.Instance.Frame.NavigationService;
            // Only back navigation saves here; a forward navigation away from the page does not
            // reach OnNavigateBack.
            NavigatingCancelEventHandler onNavigating = (sender, e) =>
            {
                if (e.NavigationMode == NavigationMode.Back)
                {
                    OnNavigateBack();
                }
            };

            // Both are attached only while the page is shown, so a page that was left or whose
            // window was closed neither saves again nor is kept alive by the static event.
            Loaded += (sender, e) => { MainWindow.GameButtonCommandExecuted += onGameButtonCommand; navigation.Navigating += onNavigating; };
            Unloaded += (sender, e) => { MainWindow.GameButtonCommandExecuted -= onGameButtonCommand; navigation.Navigating -= onNavigating; };
        }

        /// <summary>
        /// Also runs after a reset, once the old buttons are gone. The order of the Add calls is
        /// the order the buttons appear in, and UpdateGlobalQuality must come last because it
        /// enables or disables buttons that must already exist.
        /// </summary>
        private void InitializeOptions()
        {
            string[] resolutionDisplays = { Properties.Resources.Windowed, Properties.Resources.Fullscreen, Properties.Resources.Borderless };
            // Labels run from 1 to 10 while the stored brightness is the index, so a stored 0
            // shows as 1.
            string[] brightnessValues = new string[10];
            for (int i = 0; i < 10; i++)
            {
                brightnessValues[i] = (i + 1).ToString();
            }
            string[] qualityValues = { Properties.Resources.Low, Properties.Resources.Med, Properties.Resources.High };
            // Index n stands for 2 to the power n, so these five labels cover factors 1 to 16, and
            // the add and change handlers convert with log2 and powers of two.
            string[] anisotropicValues = { "1x", "2x", "4x", "8x", "16x" };
            // Index 0, Off, is stored as a sample count of 1, matching 2 to the power 0.
            string[] msaaValues = { Properties.Resources.Off, "2x", "4x", "8x" };
            string[] postAAValues = { Properties.Resources.Off, "FXAA", "SMAA" };
            // The stored limit is the index rather than the number, so 60 is stored as 2 and
            // Unlimited as 4.
            string[] frameRateLimitValues = { "30", "50", "60", "120", Properties.Resources.Unlimited };

            AddGlobalQualityOption();
            AddDisplayOption();
            AddResolutionOption();
            AddFullscreenOption(resolutionDisplays);
            AddVsyncOption();
            AddBrightnessOption(brightnessValues);
            AddGPUOption();
            AddAnisotropicFilteringOption(anisotropicValues);
            AddShadowQualityOption(qualityValues);
            AddGeometryDetailOption(qualityValues);
            AddApexOption(qualityValues);
            AddAmbientOcclusionOption();
            AddVignetteOption();
            AddChromaticAberrationOption();
            AddMSAAOption(msaaValues);
            AddPostAAOption(postAAValues);
            AddFrameRateLimitOption(frameRateLimitValues);

            UpdateGlobalQuality();
        }

        /// <summary>
        /// The button shows the option name and carries the Option in Tag. EnumerateButtonOptions
        /// and GetSelectedOption find options only through that Tag, and the focus handlers use it
        /// to place and fill the value label.
        /// </summary>
        private void AddOption(Option option)
        {
            Button newOption = new Button();
            newOption.Margin = new Thickness(0, 0, 0, 0);
            newOption.Content = option.Name;
            newOption.Tag = option;
            newOption.GotFocus += Button_GotFocus;
            newOption.LostFocus += Button_LostFocus;
            StackPanelOptions.Children.Add(newOption);
        }

        private void AddGlobalQualityOption()
        {
            string[] options = { Properties.Resources.Optimal, Properties.Resources.Low, Properties.Resources.Med, Properties.Resources.High, Properties.Resources.Custom };
            // Custom is last, so with five entries this is 4.
            GlobalQualityCustomIndex = options.Length - 1;
            Option option = Option.CreateIntegralOption(Properties.Resources.GlobalQualityPreset, SettingsProfileFile.VideoSettings.GlobalSettings, options);
            option.OptionValueChanged += GlobalQualityPreset_OptionValueChanged;
            AddOption(option);
        }

        /// <summary>
        /// Changing the preset only records the index and re-evaluates which detailed options are
        /// enabled.
        /// </summary>
        private void GlobalQualityPreset_OptionValueChanged(Option option)
        {
            SettingsProfileFile.VideoSettings.GlobalSettings = option.CurrentIndex;
            UpdateGlobalQuality();
        }

        private void AddDisplayOption()
        {
            // One entry per connected screen, labelled from 1, while the stored DisplayIndex is
            // the zero-based position.
            string[] options = new string[System.Windows.Forms.Screen.AllScreens.Length];
            for (int i = 0; i < options.Length; i++)
            {
                options[i] = (i + 1).ToString();
            }
            Option option = Option.CreateIntegralOption(Properties.Resources.Display, SettingsProfileFile.WindowSettings.DisplayIndex, options);
            option.OptionValueChanged += Display_OptionValueChanged;
            AddOption(option);
        }

        private void Display_OptionValueChanged(Option option)
        {
            SettingsProfileFile.WindowSettings.DisplayIndex = option.CurrentIndex;
        }

        /// <summary>
        /// Collects display modes of at least 1280 by 720, removes repeated sizes, sorts them and
        /// puts Automatic first, so a size at list position i becomes option index i + 1.
        /// </summary>
        private void AddResolutionOption()
        {
            // Reused for every enumeration call, which overwrites it with the next mode.
            var d = new Monitors.DEVMODE();
            int resolutionIndex = 0;
            List<Monitors.Resolution> resolutions = new List<Monitors.Resolution>();
            int minX = 1280;
            int minY = 720;

            // With a null device name, EnumDisplaySettings reads the current display device and
            // returns false once resolutionIndex passes the last mode, which ends the loop.
            while (Monitors.EnumDisplaySettings(null, resolutionIndex, ref d))
            {
                if (d.dmPelsWidth >= minX && d.dmPelsHeight >= minY)
                {
                    var newRes = new Monitors.Resolution { X = d.dmPelsWidth, Y = d.dmPelsHeight };
                    resolutions.Add(newRes);
                }
                resolutionIndex++;
            }

            // The enumeration lists a size once for each refresh rate or color depth it supports,
            // so equal width and height pairs are collapsed here.
            resolutions = resolutions.Distinct().ToList();

            // Width orders first and height breaks ties, so 1280 X 720 comes before 1280 X 1024,
            // and both come before 1600 X 900.
            resolutions = resolutions.OrderBy(r => r.X).ThenBy(r => r.Y).ToList();
            var resolutionStrings = resolutions.Select(r => String.Format("{0} X {1}", r.X, r.Y)).ToList();
            resolutionStrings.Insert(0, Properties.Resources.Automatic);

            var currentRes = new Monitors.Resolution { X = SettingsProfileFile.WindowSettings.ResolutionX, Y = SettingsProfileFile.WindowSettings.ResolutionY };
            // A saved size that is not listed, such as one below the minimum, selects Automatic, as
            // does a profile set to autodetect.
            int currentIndex = resolutions.IndexOf(currentRes);
            if (currentIndex == -1 || SettingsProfileFile.WindowSettings.AutodetectResolution)
            {
                currentIndex = 0;
            }
            else
            {
                // Shifts past the Automatic entry: a saved size at list position 2 becomes option
                // index 3.
                currentIndex++;
            }

            Option option = Option.CreateIntegralOption(Properties.Resources.Resolution, currentIndex, resolutionStrings.ToArray());
            option.OptionValueChanged += Resolution_OptionValueChanged;
            AddOption(option);
        }

        private void Resolution_OptionValueChanged(Option option)
        {
            // Index 0 is the Automatic entry inserted in AddResolutionOption.
            if (option.CurrentIndex == 0) //AUTO DETECT RESOLUTION
            {
                SettingsProfileFile.WindowSettings.AutodetectResolution = true;
            }
            else
            {
                SettingsProfileFile.WindowSettings.AutodetectResolution = false;
                try
                {
                    // Labels are built as "{0} X {1}", so splitting on spaces gives width, "X" and
                    // height, and "1920 X 1080" yields 1920 and 1080.
                    string[] value = option.GetCurrentValue().Split(' ');
                    SettingsProfileFile.WindowSettings.ResolutionX = int.Parse(value[0]);
                    SettingsProfileFile.WindowSettings.ResolutionY = int.Parse(value[2]);
                }
                catch
                {
                    // An unreadable label falls back to autodetect with both sizes cleared.
                    SettingsProfileFile.WindowSettings.AutodetectResolution = true;
                    SettingsProfileFile.WindowSettings.ResolutionX = 0;
                    SettingsProfileFile.WindowSettings.ResolutionY = 0;
                }
            }
        }

        private void AddFullscreenOption(string[] options)
        {
            // The stored value is the index into Windowed, Fullscreen and Borderless, in that
            // order.
            Option option = Option.CreateIntegralOption(Properties.Resources.Fullscreen, SettingsProfileFile.WindowSettings.Fullscreen, options);
            option.OptionValueChanged += FullScreen_OptionValueChanged;
            AddOption(option);
        }

        private void FullScreen_OptionValueChanged(Option option)
        {
            SettingsProfileFile.WindowSettings.Fullscreen = option.CurrentIndex;
        }

        private void AddVsyncOption()
        {
            Option option = Option.CreateBooleanOption(Properties.Resources.VSync, SettingsProfileFile.WindowSettings.VSync);
            option.OptionValueChanged += Vsync_OptionValueChanged;
            AddOption(option);
        }

        private void Vsync_OptionValueChanged(Option option)
        {
            SettingsProfileFile.WindowSettings.VSync = option.ToBoolean();
        }

        private void AddBrightnessOption(string[] options)
        {
            Option option = Option.CreateIntegralOption(Properties.Resources.Brightness, SettingsProfileFile.VideoSettings.Brightness, options);
            option.OptionValueChanged += Brightness_OptionValueChanged;
            AddOption(option);
        }

        private void Brightness_OptionValueChanged(Option option)
        {
            SettingsProfileFile.VideoSettings.Brightness = option.CurrentIndex;
        }

        private void AddGPUOption()
        {
            string[] options = new string[ComputerSpecs.Instance.GPUs.Count];
            for (int i = 0; i < ComputerSpecs.Instance.GPUs.Count; i++)
            {
                options[i] = ComputerSpecs.Instance.GPUs[i].Name;
            }
            int gpuIndex = SettingsProfileFile.WindowSettings.GPU;
            // A stored index past the current GPU list, such as 1 when only one GPU is listed,
            // falls back to the first GPU.
            if (gpuIndex >= options.Length)
                gpuIndex = 0;
            Option option = Option.CreateIntegralOption(Properties.Resources.GPU, gpuIndex, options);
            option.OptionValueChanged += GPU_OptionValueChanged;
            AddOption(option);
        }

        private void GPU_OptionValueChanged(Option option)
        {
            SettingsProfileFile.WindowSettings.GPU = option.CurrentIndex;
        }

        private void AddAnisotropicFilteringOption(string[] options)
        {
            // The stored value is the factor and log2 turns it into an index: 8 gives 3, shown as
            // "8x", and a factor of 6 floors to 2, shown as "4x".
            Option option = Option.CreateIntegralOption(Properties.Resources.AnisotropicFiltering, (int)Math.Floor(Math.Log(SettingsProfileFile.VideoSettings.AnisotropicFiltering, 2)), options);
            option.OptionValueChanged += AnisotropicFiltering_OptionValueChanged;
            AddOption(option);
        }

        private void AnisotropicFiltering_OptionValueChanged(Option option)
        {
            // Index 4 stores 16 and index 0 stores 1.
            SettingsProfileFile.VideoSettings.AnisotropicFiltering = (int)Math.Pow(2, option.CurrentIndex);
        }

        private void AddShadowQualityOption(string[] options)
        {
            // The stored value indexes Low, Med and High; GeometryDetail and Apex below use the
            // same three labels.
            Option option = Option.CreateIntegralOption(Properties.Resources.ShadowQuality, SettingsProfileFile.VideoSettings.ShadowQuality, options);
            option.OptionValueChanged += ShadowQuality_OptionValueChanged;
            AddOption(option);
        }

        private void ShadowQuality_OptionValueChanged(Option option)
        {
            SettingsProfileFile.VideoSettings.ShadowQuality = option.CurrentIndex;
        }

        private void AddGeometryDetailOption(string[] options)
        {
            Option option = Option.CreateIntegralOption(Properties.Resources.GeometryDetail, SettingsProfileFile.VideoSettings.GeometryDetail, options);
            option.OptionValueChanged += GeometryDetail_OptionValueChanged;
            AddOption(option);
        }

        private void GeometryDetail_OptionValueChanged(Option option)
        {
            SettingsProfileFile.VideoSettings.GeometryDetail = option.CurrentIndex;
        }

        private void AddApexOption(string[] options)
        {
            Option option = Option.CreateIntegralOption(Properties.Resources.Apex, SettingsProfileFile.VideoSettings.Apex, options);
            option.OptionValueChanged += Apex_OptionValueChanged;
            AddOption(option);
        }

        private void Apex_OptionValueChanged(Option option)
        {
            SettingsProfileFile.VideoSettings.Apex = option.CurrentIndex;
        }

        private void AddAmbientOcclusionOption()
        {
            Option option = Option.CreateBooleanOption(Properties.Resources.AmbientOcclusion, SettingsProfileFile.VideoSettings.AmbientOcclusion);
            option.OptionValueChanged += AmbientOcclusion_OptionValueChanged;
            AddOption(option);
        }

        private void AmbientOcclusion_OptionValueChanged(Option option)
        {
            SettingsProfileFile.VideoSettings.AmbientOcclusion = option.ToBoolean();
        }

        private void AddVignetteOption()
        {
            Option option = Option.CreateBooleanOption(Properties.Resources.Vignette, SettingsProfileFile.VideoSettings.Vignette);
            option.OptionValueChanged += Vignette_OptionValueChanged;
            AddOption(option);
        }

        private void Vignette_OptionValueChanged(Option option)
        {
            SettingsProfileFile.VideoSettings.Vignette = option.ToBoolean();
        }

        private void AddChromaticAberrationOption()
        {
            Option option = Option.CreateBooleanOption(Properties.Resources.ChromaticAberration, SettingsProfileFile.VideoSettings.ChromaticAberration);
            option.OptionValueChanged += ChromaticAberration_OptionValueChanged;
            AddOption(option);
        }

        private void ChromaticAberration_OptionValueChanged(Option option)
        {
            SettingsProfileFile.VideoSettings.ChromaticAberration = option.ToBoolean();
        }

        private void AddMSAAOption(string[] options)
        {
            // MSAA is stored as a sample count, so 4 gives index 2, shown as "4x", and 1 gives
            // index 0, shown as Off.
            Option option = Option.CreateIntegralOption(Properties.Resources.MSAA, (int)Math.Floor(Math.Log(SettingsProfileFile.VideoSettings.MSAA, 2)), options);
            option.OptionValueChanged += MSAA_OptionValueChanged;
            AddOption(option);
        }

        private void MSAA_OptionValueChanged(Option option)
        {
            // Index 0, Off, stores 1, and index 3 stores 8.
            SettingsProfileFile.VideoSettings.MSAA = (int)Math.Pow(2, option.CurrentIndex);
        }

        private void AddPostAAOption(string[] options)
        {
            // Index 0 is Off, 1 is FXAA and 2 is SMAA.
            Option option = Option.CreateIntegralOption(Properties.Resources.PostAA, SettingsProfileFile.VideoSettings.PostAA, options);
            option.OptionValueChanged += PostAA_OptionValueChanged;
            AddOption(option);
        }

        private void PostAA_OptionValueChanged(Option option)
        {
            SettingsProfileFile.VideoSettings.PostAA = option.CurrentIndex;
        }

        private void AddFrameRateLimitOption(string[] options)
        {
            Option option = Option.CreateIntegralOption(Properties.Resources.FrameRateLimit, SettingsProfileFile.VideoSettings.FrameRateLimit, options);
            option.OptionValueChanged += FrameRateLimit_OptionValueChanged;
            AddOption(option);
        }

        private void FrameRateLimit_OptionValueChanged(Option option)
        {
            SettingsProfileFile.VideoSettings.FrameRateLimit = option.CurrentIndex;
        }

        /// <summary>
        /// Finds the detailed options by their displayed name, so an option is affected only if its
        /// localized name matches one in this list. Those are enabled when the preset is Custom and
        /// disabled for every other preset, while the preset, display, resolution, fullscreen,
        /// VSync, brightness and GPU options keep their state.
        /// </summary>
        private void UpdateGlobalQuality()
        {
            bool isGlobalCustom = SettingsProfileFile.VideoSettings.GlobalSettings == GlobalQualityCustomIndex;

            List<string> differences = new List<string>();
            differences.Add(Properties.Resources.AnisotropicFiltering);
            differences.Add(Properties.Resources.ShadowQuality);
            differences.Add(Properties.Resources.GeometryDetail);
            differences.Add(Properties.Resources.Apex);
            differences.Add(Properties.Resources.AmbientOcclusion);
            differences.Add(Properties.Resources.Vignette);
            differences.Add(Properties.Resources.ChromaticAberration);
            differences.Add(Properties.Resources.MSAA);
            differences.Add(Properties.Resources.PostAA);
            differences.Add(Properties.Resources.FrameRateLimit);

            foreach (var p in EnumerateButtonOptions())
            {
                if (differences.Contains(p.Item2.Name))
                {
                    p.Item1.IsEnabled = isGlobalCustom;
                }
            }
        }

        /// <summary>
        /// Yields, in display order, each button in the stack panel whose Tag is an Option.
        /// Children are read lazily as the caller iterates.
        /// </summary>
        public IEnumerable<Tuple<Button, Option>> EnumerateButtonOptions()
        {
            foreach (var sPObject in StackPanelOptions.Children)
            {
                var button = sPObject as Button;
                if (button != null)
                {
                    var option = button.Tag as Option;
                    if (option != null)
                    {
                        yield return Tuple.Create(button, option);
                    }
                }
            }
        }

        private void Button_GotFocus(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button != null)
            {
                var option = button.Tag as Option;
                if (option != null)
                {
                    // Takes the vertical middle of the focused button in Canvas coordinates and
                    // centres the label on it: a middle at y 200 with a label 40 high sets the top
                    // margin to 180.
                    var optionPosition = button.TransformToAncestor(Canvas).Transform(new Point(0, button.ActualHeight * 0.5));
                    var currentMargin = this.LabelOptionValue.Margin;
                    currentMargin.Top = optionPosition.Y - LabelOptionValue.ActualHeight * 0.5;
                    this.LabelOptionValue.Margin = currentMargin;
                    this.LabelOptionValue.Visibility = Visibility.Visible;

                    UpdateLabelOptionValue(option);
                }
            }
        }

        /// <summary>
        /// Hides the label on each focus loss; when focus moves to another option, that button's
        /// GotFocus shows it again.
        /// </summary>
        private void Button_LostFocus(object sender, RoutedEventArgs e)
        {
            this.LabelOptionValue.Visibility = Visibility.Hidden;
        }

        private void UpdateLabelOptionValue(Option option)
        {
            this.LabelValue.Content = option.GetCurrentValue();
        }

        private void OnGameButtonClick_Reset(object sender, EventArgs e)
        {
            // Anything but Yes leaves the settings and buttons untouched.
            W3MessageBox.W3DialogResult result = W3MessageBox.ShowAsMessageBox(Properties.Resources.TitleReset, Properties.Resources.MessageReset, W3MessageBox.W3Buttons.YesNo);
            if (result != W3MessageBox.W3DialogResult.Yes)
                return;

            // Focus moves to the reset button first, so none of the option buttons about to be
            // removed holds keyboard focus.
            ButtonReset.HitButton.Focus();

            foreach (var p in EnumerateButtonOptions())
            {
                // Each button's handlers are detached and Release is called on its option before
                // the panel is cleared.
                p.Item1.GotFocus -= Button_GotFocus;
                p.Item1.LostFocus -= Button_LostFocus;
                p.Item2.Release();
            }
            StackPanelOptions.Children.Clear();

            // The reset must come before InitializeOptions, which builds every option from the
            // current profile values.
            SettingsProfileFile.Reset();

            InitializeOptions();
        }

        private void OnGameButtonClick_Back(object sender, EventArgs e)
        {
            // Saves if needed before leaving for the splash screen.
            OnNavigateBack();
            MainWindow.Instance.NavigateToSplash();
        }

        /// <summary>
        /// The handlers have already written every change into SettingsProfileFile, so this only
        /// persists the profile, and only when a value was stepped.
        /// </summary>
        private void OnNavigateBack()
        {
            if (AreOptionsChanged)
            {
                SettingsProfileFile.Instance.Save();
            }
        }

        /// <summary>
        /// Returns null when keyboard focus is not on an option button, for example when it is on
        /// the reset button.
        /// </summary>
        private Option GetSelectedOption()
        {
            var button = Keyboard.FocusedElement as Button;
            if (button == null)
                return null;

            return button.Tag as Option;
        }

        /// <summary>
        /// The key is marked handled only when an option button has focus, so left and right keep
        /// their usual behaviour on other controls.
        /// </summary>
        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Right)
            {
                if (SelectNextValue())
                    e.Handled = true;
            }
            else if (e.Key == Key.Left)
            {
                if (SelectPreviousValue())
                    e.Handled = true;
            }
        }

        /// <summary>
        /// Steps the focused option forward, refreshes the label, marks the options as changed and
        /// plays the sound; returns false when no option has focus, which leaves the key unhandled.
        /// </summary>
        private bool SelectNextValue()
        {
            var option = GetSelectedOption();
            if (option == null)
                return false;

            option.NextOptionValue();
            UpdateLabelOptionValue(option);
            AreOptionsChanged = true;

            UpdateLabelOptionValue(option);

            SfxSwoosh.Play();
            return true;
        }

        /// <summary>
        /// Mirrors SelectNextValue, stepping the focused option backward.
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
        /// Acts on whichever option button holds keyboard focus; if none does, nothing changes.
        /// </summary>
        private void OnValueLeftButtonClick(object sender, RoutedEventArgs e)
        {
            this.SelectPreviousValue();
        }

        private void OnValueRightButtonClick(object sender, RoutedEventArgs e)
        {
            this.SelectNextValue();
        }
    }
}
