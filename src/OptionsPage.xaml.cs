/*
 * Builds a settings page as a vertical stack of buttons, each carrying an Option object in its
 * Tag. The constructor loads three settings files, then InitializeOptions creates one button per
 * setting and hooks a value-changed handler that writes the chosen value back into those files'
 * shared instances. Left/Right keys or the on-screen value arrows step the Option of the focused
 * button, refresh the value label drawn beside it, raise the static AreOptionsChanged flag and
 * play a sound. The global quality preset gates the per-feature quality buttons, which are enabled
 * only while the preset equals its Custom entry. Reset asks for confirmation, detaches and
 * releases every option, resets the files and rebuilds the list from scratch.
 */
namespace W3Launcher
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Linq;

    /// <summary>
    /// Interaction logic for OptionsPage.xaml
    /// </summary>
    public partial class OptionsPage : Page
    {
        /// <summary>
        /// Static, so it outlives this page instance; within this class it is only ever set to
        /// true, by a Left/Right step in SelectNextValue or SelectPreviousValue.
        /// </summary>
        public static bool AreOptionsChanged { get; private set; }
        /// <summary>
        /// Position of the Custom entry in the global preset list, set by AddGlobalQualityOption
        /// and compared against by UpdateGlobalQuality, so the preset option must be built before
        /// the first UpdateGlobalQuality call; with the list Low, Med, High, Optimal, Custom it is
        /// 4.
        /// </summary>
        static int GlobalQualityCustomIndex;
    
        /// <summary>
        /// Played once per value step in either direction.
        /// </summary>
        private SoundEffect SfxSwoosh = new SoundEffect(SoundPlayer.Type.SFX, "page.wav", 1.0f);

        public OptionsPage()
        {
            this.InitializeComponent();

            // These loads must come before InitializeOptions, because every Add*Option method
            // reads its starting value from these instances.
            VideoConfigFile.Instance.LoadVideoConfigFile();
            VideoProfileFile.Instance.LoadVideoProfileFile();
            MiscLauncherFile.Instance.LoadLauncherFile();
            
            this.InitializeOptions();

            // Measuring with unbounded space and arranging at the desired size forces a layout
            // pass now, so sizes such as ActualHeight used by Button_GotFocus are already computed
            // when the first button takes focus.
            this.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            this.Arrange(new Rect(0, 0, this.DesiredSize.Width, this.DesiredSize.Height));

            this.Loaded += (sender, e) =>
            {
                // Moves keyboard focus to the next focusable element in tab order once the page is
                // loaded, so the arrow keys act on an option without a click first.
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            };
        }

        /// <summary>
        /// The call order sets the on-screen order of the buttons in StackPanelOptions. The global
        /// preset is built before the quality options so GlobalQualityCustomIndex is set, and
        /// UpdateGlobalQuality runs after all quality buttons exist so it can enable or disable
        /// them. Reset calls this again on an emptied panel.
        /// </summary>
        private void InitializeOptions()
        {
            this.AddResolutionOption();
            this.AddFullscreenOption();
            this.AddVsyncOption();
            this.AddSubtitleOption();
            this.AddGPUOption();
            this.AddDisplayOption();
            this.AddGlobalQualityOption();
            // Index 0, 1 and 2 of this list are the Low, Med and High values that the quality
            // handlers store as plain integers.
            string[] standardOptions = new string[] { Properties.Resources.Low, Properties.Resources.Med, Properties.Resources.High };
            string[] onOffOptions = new string[] { Properties.Resources.Low, Properties.Resources.High }; // The means of On = High, Off = Low
            // Motion blur is a two-state option, unlike the three-level quality settings below.
            this.AddMotionBlurOption();       
            this.AddAmbientOcclusionOption(standardOptions);
            this.AddGeometryDetailOption(standardOptions);
            this.AddVegetationQualityOption(standardOptions);
            this.AddDecalsQualityOption(standardOptions);
            this.AddDirectLightingQuality(standardOptions);
            this.AddIndirectLightingQuality(standardOptions);
            this.AddShadowQualityOption(standardOptions);
            this.AddReflectionQualityOption(standardOptions);
            this.AddVolumetricEffectsOption(standardOptions);
            this.AddAntiAliasingOption(standardOptions);
            this.UpdateGlobalQuality();
            this.AddDisableLauncherOption();
        }

        /// <summary>
        /// The selected index is cast straight to SteamLanguages, so the value list must follow the
        /// enum's value order.
        /// </summary>
        private void Language_OptionValueChanged(Option option)
        {
            LauncherSettings.Instance.Language = (SteamLanguages)option.CurrentIndex;
        }

        /// <summary>
        /// The Option travels in the button's Tag; EnumerateButtonOptions and GetSelectedOption
        /// recover it from there, and UpdateGlobalQuality matches buttons by option.Name. The focus
        /// handlers attached here are detached again in OnGameButtonClick_Reset.
        /// </summary>
        private void AddOption(Option option)
        {
            Button optionButton = new Button();
            optionButton.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
            optionButton.Content = option.Name;
            optionButton.Tag = option;
            optionButton.GotFocus += Button_GotFocus;
            optionButton.LostFocus += Button_LostFocus;
            this.StackPanelOptions.Children.Add(optionButton);
        }

        private void AddFullscreenOption()
        {
            // The starting value comes from the profile, but FullScreen_OptionValueChanged writes
            // every change to both the config and the profile.
            Option onOff = Option.CreateBooleanOption(Properties.Resources.Fullscreen, VideoProfileFile.Settings.FullScreen);
            onOff.OptionValueChanged += this.FullScreen_OptionValueChanged;
            this.AddOption(onOff);
        }

        private void AddVsyncOption()
        {
            // The starting value comes from the config file; Vsync_OptionValueChanged writes
            // changes to both the config and the profile.
            Option onOff = Option.CreateBooleanOption(Properties.Resources.VSync, VideoConfigFile.Instance.IsVSyncEnabled);
            onOff.OptionValueChanged += this.Vsync_OptionValueChanged;
            this.AddOption(onOff);
        }

        private void AddGPUOption()
        {
            // With no GPU names at all, no GPU button is added.
            if (DisplayAdapters.GPUNames.Length > 0)
            {
                int GPUIndex = 0;
                // A negative stored index falls back to the first entry.
                if (VideoConfigFile.Instance.GPUIndex >= 0)
                {
                    GPUIndex = VideoConfigFile.Instance.GPUIndex;
                }
                Option gpuOption = Option.CreateIntegralOption(Properties.Resources.GPU, GPUIndex, DisplayAdapters.GPUDisplayNames);
                gpuOption.OptionValueChanged += this.Gpu_OptionValueChanged;
                this.AddOption(gpuOption);
            }
        }

        private void AddDisplayOption()
        {
            // With no display names, no display button is added.
            if (DisplayAdapters.DisplayNames.Length > 0)
            {
                int DisplayIndex = 0;
                if (VideoConfigFile.Instance.DisplayIndex >= 0)
                {
                    DisplayIndex = VideoConfigFile.Instance.DisplayIndex;
                }
                // A stored index past the end is clamped to the last display and written back to
                // the config; for example a stored 2 with two displays becomes 1.
                if (DisplayIndex >= DisplayAdapters.DisplayNames.Length)
                {
                    DisplayIndex = DisplayAdapters.DisplayNames.Length - 1;
                    VideoConfigFile.Instance.DisplayIndex = DisplayIndex;
                }

                Option displayOption = Option.CreateIntegralOption(Properties.Resources.Display, DisplayIndex, DisplayAdapters.DisplayNames);
                displayOption.OptionValueChanged += this.Display_OptionValueChanged;
                this.AddOption(displayOption);
            }
        }

        private void AddDisableLauncherOption()
        {
            Option onOff = Option.CreateBooleanOption(Properties.Resources.DisableLauncher, MiscLauncherFile.Instance.DisableLauncher);
            onOff.OptionValueChanged += this.DisableLauncher_OptionValueChanged;
            this.AddOption(onOff);
        }

        private void AddSubtitleOption()
        {
            Option onOff = Option.CreateBooleanOption(Properties.Resources.Subtitle, MiscLauncherFile.Instance.Subtitles);
            onOff.OptionValueChanged += this.Subtitle_OptionValueChanged;
            this.AddOption(onOff);
        }

        private void AddSurroundOption(string[] options)
        {
            Option surroundOption = Option.CreateIntegralOption(Properties.Resources.Audio, MiscLauncherFile.Instance.SurroundSound, options);
            surroundOption.OptionValueChanged += this.Surround_OptionValueChanged;
            this.AddOption(surroundOption);
        }

        private void AddAmbientOcclusionOption(string[] options)
        {
            Option ambientOcclusion = Option.CreateIntegralOption(Properties.Resources.AmbientOcclusion, VideoProfileFile.Settings.AmbientOcclusion, options);
            ambientOcclusion.OptionValueChanged += this.AmbientOcclusion_OptionValueChanged;
            this.AddOption(ambientOcclusion);
        }

        private void AddMotionBlurOption()
        {
            Option motionBlurOption = Option.CreateBooleanOption(Properties.Resources.MotionBlur, VideoProfileFile.Settings.MotionBlur);
            motionBlurOption.OptionValueChanged += this.MotionBlur_OptionValueChanged;
            this.AddOption(motionBlurOption);
        }
        
        private void AddGeometryDetailOption(string[] options)
        {
            Option geometryDetail = Option.CreateIntegralOption(Properties.Resources.GeometryDetail, VideoProfileFile.Settings.GeometryDetail, options);
            geometryDetail.OptionValueChanged += this.GeometryDetail_OptionValueChanged;
            this.AddOption(geometryDetail);
        }

        private void AddShadowQualityOption(string[] options)
        {
            Option shadowQuality = Option.CreateIntegralOption(Properties.Resources.ShadowQuality, VideoProfileFile.Settings.ShadowQuality, options);
            shadowQuality.OptionValueChanged += this.ShadowQuality_OptionValueChanged;
            this.AddOption(shadowQuality);
        }

        private void AddVegetationQualityOption(string[] options)
        {
            Option vegetationQuality = Option.CreateIntegralOption(Properties.Resources.VegetationQuality, VideoProfileFile.Settings.VegetationQuality, options);
            vegetationQuality.OptionValueChanged += this.VegetationQuality_OptionValueChanged;
            this.AddOption(vegetationQuality);
        }

        private void AddDecalsQualityOption(string[] options)
        {
            Option decalsQuality = Option.CreateIntegralOption(Properties.Resources.DecalsQuality, VideoProfileFile.Settings.DecalsQuality, options);
            decalsQuality.OptionValueChanged += this.DecalsQuality_OptionValueChanged;
            this.AddOption(decalsQuality);
        }

        private void AddDirectLightingQuality(string[] options)
        {
            Option directLightingQuality = Option.CreateIntegralOption(Properties.Resources.DirectLightingQuality, VideoProfileFile.Settings.DirectLightingQuality, options); 
            directLightingQuality.OptionValueChanged += this.DirectLightingQuality_OptionValueChanged;
            this.AddOption(directLightingQuality);
        }

        private void AddIndirectLightingQuality(string[] options)
        {
            Option indirectLightingQuality = Option.CreateIntegralOption(Properties.Resources.IndirectLightingQuality, VideoProfileFile.Settings.IndirectLightingQuality, options);
            indirectLightingQuality.OptionValueChanged += this.IndirectLightingQuality_OptionValueChanged;
            this.AddOption(indirectLightingQuality);
        }

        private void AddReflectionQualityOption(string[] options)
        {
            Option reflectionQuality = Option.CreateIntegralOption(Properties.Resources.ReflectionQuality, VideoProfileFile.Settings.ReflectionQuality, options);
            reflectionQuality.OptionValueChanged += this.ReflectionQuality_OptionValueChanged;
            this.AddOption(reflectionQuality);
        }

        private void AddVolumetricEffectsOption(string[] options)
        {
            Option volumetricEffects = Option.CreateIntegralOption(Properties.Resources.VolumetricEffects, VideoProfileFile.Settings.VolumetricEffects, options);
            volumetricEffects.OptionValueChanged += this.VolumetricEffects_OptionValueChanged;
            this.AddOption(volumetricEffects);
        }

        private void AddAntiAliasingOption(string[] options)
        {
            Option antiAliasing = Option.CreateIntegralOption(Properties.Resources.AntiAliasing, VideoProfileFile.Settings.AntiAliasing, options);
            antiAliasing.OptionValueChanged += this.AntiAliasing_OptionValueChanged;
            this.AddOption(antiAliasing);
        }

        private void AddGlobalQualityOption()
        {
            string[] qualityOptions = { Properties.Resources.Low,
                                        Properties.Resources.Med,
                                        Properties.Resources.High,
                                        Properties.Resources.Optimal,
                                        Properties.Resources.Custom
                                      };
            // Looked up from the array rather than fixed, so the index follows the position of
            // Custom in the list above.
            GlobalQualityCustomIndex = qualityOptions.ToList().IndexOf(Properties.Resources.Custom);

            // The starting index is read from the GlobalSettings field of the profile's save
            // block.
            Option globalQualityOption = Option.CreateIntegralOption(Properties.Resources.GlobalQualityPreset, VideoProfileFile.Instance.SaveData.Block.VideoSettingsSaveBlock.GlobalSettings, qualityOptions);
            globalQualityOption.OptionValueChanged += this.GlobalQualityPreset_OptionValueChanged;
            this.AddOption(globalQualityOption);
        }

        private void AddResolutionOption()
        {
            // Hardcoded for now
            Monitors.DEVMODE dm = new Monitors.DEVMODE();
            int i = 0;
            List<Monitors.Resolution> resolutions = new List<Monitors.Resolution>();
            int minWidth = 1280;
            int minHeight = 720;

            // EnumDisplaySettings with a null device name walks the display modes by increasing
            // index until it returns false; only modes of at least 1280 by 720 are kept.
            while (Monitors.EnumDisplaySettings(null, i, ref dm))
            {
                if (dm.dmPelsWidth >= minWidth && dm.dmPelsHeight >= minHeight)
                {
                    Monitors.Resolution res = new Monitors.Resolution();
                    res.X = dm.dmPelsWidth; res.Y = dm.dmPelsHeight;
                    resolutions.Add(res);   
                }                  
                i++;
            }

            // Modes that share a width and height but differ in other fields, such as refresh
            // rate, collapse to one entry here.
            resolutions = resolutions.Distinct().ToList();
            // Sorted by width, then height: for example 1280 X 720, 1280 X 1024, 1920 X 1080.
            resolutions = resolutions.OrderBy(r => r.X).ThenBy(r => r.Y).ToList();
            // Labels use the form "1920 X 1080", which Resolution_OptionValueChanged later splits
            // on whitespace to recover the numbers.
            List<string> resolutionNames = resolutions.Select(r => String.Format("{0} X {1}", r.X, r.Y)).ToList();
            // Automatic becomes index 0, which shifts every real resolution up by one option
            // index.
            resolutionNames.Insert(0, Properties.Resources.Automatic);

            Monitors.Resolution currentRes;
            currentRes.X = VideoProfileFile.Settings.ResolutionX;
            currentRes.Y = VideoProfileFile.Settings.ResolutionY;
            // Maps the saved size to an option index: if 1920 X 1080 sits at list index 2 it
            // becomes option index 3, and a size not in the list selects Automatic (0).
            int ResolutionIndex = resolutions.IndexOf(currentRes);
            if (ResolutionIndex == -1) { ResolutionIndex = 0; } else { ResolutionIndex++; }
            Option resolutionOption = Option.CreateIntegralOption(Properties.Resources.Resolution, ResolutionIndex, resolutionNames.ToArray());
            resolutionOption.OptionValueChanged += this.Resolution_OptionValueChanged;
            this.AddOption(resolutionOption);

        }

        private void FullScreen_OptionValueChanged(Option option)
        {
            VideoConfigFile.Instance.IsFullscreen = option.ToBoolean();
            VideoProfileFile.Settings.FullScreen = option.ToBoolean();
        }

        private void Vsync_OptionValueChanged(Option option)
        {
            VideoConfigFile.Instance.IsVSyncEnabled = option.ToBoolean();
            VideoProfileFile.Settings.VSync = option.ToBoolean();
        }

        /// <summary>
        /// A negative selection falls back to index 0; both the index and the displayed name at
        /// that index are stored in the config.
        /// </summary>
        private void Gpu_OptionValueChanged(Option option)
        {
            int gpuIndex = 0;

            if (option.CurrentIndex >= 0)
            {
                gpuIndex = option.CurrentIndex;
            }

            VideoConfigFile.Instance.GPUIndex = gpuIndex;
            VideoConfigFile.Instance.GPUName = option.Values[gpuIndex];
        }

        private void Display_OptionValueChanged(Option option)
        {
            int displayIndex = 0;

            if (option.CurrentIndex >= 0)
            {
                displayIndex = option.CurrentIndex;
            }

            VideoConfigFile.Instance.DisplayIndex = displayIndex;
            VideoConfigFile.Instance.DisplayName = option.Values[displayIndex];
            // DisplayLeftMost is read at the same index as DisplayNames, so the two arrays must
            // list displays in the same order.
            VideoConfigFile.Instance.Position_x = DisplayAdapters.DisplayLeftMost[displayIndex];
        }

        private void Resolution_OptionValueChanged(Option option)
        {
            // Index 0 is Automatic: only the autodetect flag is set, and the stored width and
            // height stay as they were.
            if (option.CurrentIndex == 0)
            {
                VideoConfigFile.Instance.AutodetectResolution = true;
            }
            else
            {
                VideoConfigFile.Instance.AutodetectResolution = false;
                try
                {
                    string ResolutionValue = option.GetCurrentValue();
                    // Split with no arguments splits on whitespace, so "1920 X 1080" gives 1920 at
                    // [0], X at [1] and 1080 at [2].
                    string[] ResolutionData = ResolutionValue.Split();
                    VideoConfigFile.Instance.Resolution_x = Int32.Parse(ResolutionData[0]);
                    VideoConfigFile.Instance.Resolution_y = Int32.Parse(ResolutionData[2]);
                    VideoProfileFile.Settings.ResolutionX = Int32.Parse(ResolutionData[0]);
                    VideoProfileFile.Settings.ResolutionY = Int32.Parse(ResolutionData[2]);
                }
                catch (Exception)
                {
                    // If the label cannot be parsed, the config falls back to autodetect with a
                    // zero size, while the profile keeps its previous resolution.
                    VideoConfigFile.Instance.AutodetectResolution = true;
                    VideoConfigFile.Instance.Resolution_x = 0;
                    VideoConfigFile.Instance.Resolution_y = 0;
                }
            }
        }

        private void GlobalQualityPreset_OptionValueChanged(Option option)
        {
            // The preset index is stored first because UpdateGlobalQuality reads it back from the
            // profile to decide which buttons to enable.
            VideoProfileFile.Settings.GlobalSettings = option.CurrentIndex;
            this.UpdateGlobalQuality();
        }

        // Enable/Disable ability to change quality options, depending if Global Quality "Custom" is set
        private void UpdateGlobalQuality()
        {
            // For example, GlobalSettings 4 equals the Custom index 4 and enables the quality
            // buttons, while 0 to 3 disable them.
            bool enableCustomaizations = (VideoProfileFile.Settings.GlobalSettings == GlobalQualityCustomIndex);

            // Buttons are matched by their displayed name, so this list must use the same resource
            // strings as the Add*Option methods; motion blur is included, so it is gated like the
            // quality levels.
            List<string> QualityOptionsArray = new List<string>();
            QualityOptionsArray.Add(Properties.Resources.AmbientOcclusion);
            QualityOptionsArray.Add(Properties.Resources.GeometryDetail);
            QualityOptionsArray.Add(Properties.Resources.ShadowQuality);
            QualityOptionsArray.Add(Properties.Resources.VegetationQuality);
            QualityOptionsArray.Add(Properties.Resources.DecalsQuality);
            QualityOptionsArray.Add(Properties.Resources.DirectLightingQuality);
            QualityOptionsArray.Add(Properties.Resources.IndirectLightingQuality);
            QualityOptionsArray.Add(Properties.Resources.ReflectionQuality);
            QualityOptionsArray.Add(Properties.Resources.DepthOfField);
            QualityOptionsArray.Add(Properties.Resources.MotionBlur);
            QualityOptionsArray.Add(Properties.Resources.VolumetricEffects);
            QualityOptionsArray.Add(Properties.Resources.AntiAliasing);

            foreach (Tuple<Button, Option> tuple in this.EnumerateButtonOptions())
            {
                if (QualityOptionsArray.Contains(tuple.Item2.Name))
                {
                    tuple.Item1.IsEnabled = enableCustomaizations;
                }
            }

        }

        /// <summary>
        /// A lazy iterator over the panel's children that skips anything that is not a Button or
        /// whose Tag is not an Option. Because it reads Children as it goes, the panel must not be
        /// changed while a caller is still enumerating.
        /// </summary>
        public IEnumerable<Tuple<Button, Option>> EnumerateButtonOptions()
        {
            foreach (var child in this.StackPanelOptions.Children)
            {
                var button = child as Button;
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

        /// <summary>
        /// The disable-launcher and subtitle settings go to the launcher file rather than the video
        /// files.
        /// </summary>
        private void DisableLauncher_OptionValueChanged(Option option)
        {
            MiscLauncherFile.Instance.DisableLauncher = option.ToBoolean();
        }

        private void Subtitle_OptionValueChanged(Option option)
        {
            MiscLauncherFile.Instance.Subtitles = option.ToBoolean();
        }

        private void Surround_OptionValueChanged(Option option)
        {
            // The selected index is stored unchanged as the surround setting.
            MiscLauncherFile.Instance.SurroundSound = option.CurrentIndex;
        }

        private void AmbientOcclusion_OptionValueChanged(Option option)
        {
            // The quality handlers store the raw index, so 0, 1 and 2 mean Low, Med and High in
            // the order of standardOptions.
            VideoProfileFile.Settings.AmbientOcclusion = option.CurrentIndex;
        }         

        private void MotionBlur_OptionValueChanged(Option option)
        {
            // Stored as a flag rather than an index, matching the boolean option built in
            // AddMotionBlurOption.
            VideoProfileFile.Settings.MotionBlur = option.ToBoolean();
        }

        private void GeometryDetail_OptionValueChanged(Option option)
        {
            VideoProfileFile.Settings.GeometryDetail = option.CurrentIndex;
        }

        private void ShadowQuality_OptionValueChanged(Option option)
        {
            VideoProfileFile.Settings.ShadowQuality = option.CurrentIndex;
        }

        private void VegetationQuality_OptionValueChanged(Option option)
        {
            VideoProfileFile.Settings.VegetationQuality = option.CurrentIndex;
        }

        private void DecalsQuality_OptionValueChanged(Option option)
        {
            VideoProfileFile.Settings.DecalsQuality = option.CurrentIndex;
        }

        private void DirectLightingQuality_OptionValueChanged(Option option)
        {
            VideoProfileFile.Settings.DirectLightingQuality = option.CurrentIndex;
        }

        private void IndirectLightingQuality_OptionValueChanged(Option option)
        {
            VideoProfileFile.Settings.IndirectLightingQuality = option.CurrentIndex;
        }

        private void ReflectionQuality_OptionValueChanged(Option option)
        {
            VideoProfileFile.Settings.ReflectionQuality = option.CurrentIndex;
        }

        private void DepthOfField_OptionValueChanged(Option option)
        {
            // Stores the option as the depth-of-field flag in the profile.
            VideoProfileFile.Settings.GameplayDepthOfFieldEnabled = option.ToBoolean();
        }

        private void VolumetricEffects_OptionValueChanged(Option option)
        {
            VideoProfileFile.Settings.VolumetricEffects = option.CurrentIndex;
        }

        private void AntiAliasing_OptionValueChanged(Option option)
        {
            VideoProfileFile.Settings.AntiAliasing = option.CurrentIndex;
        }

        /// <summary>
        /// Places the shared value label vertically centred on the focused button and shows that
        /// option's current value.
        /// </summary>
        private void Button_GotFocus(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                Option option = button.Tag as Option;
                if (option != null)
                {
                    // Takes the button's vertical midpoint in Canvas coordinates; if it lands at Y
                    // 230 and the label is 40 high, the label's top margin becomes 210.
                    Point point = button.TransformToAncestor(this.Canvas).Transform(new Point(0.0, button.ActualHeight * 0.50));

                    Thickness margin = this.LabelOptionValue.Margin;
                    margin.Top = point.Y - (this.LabelOptionValue.ActualHeight * 0.50);
                    this.LabelOptionValue.Margin = margin;
                    this.LabelOptionValue.Visibility = Visibility.Visible;

                    this.UpdateLabelOptionValue(option);
                }
            }
        }

        private void Button_LostFocus(object sender, RoutedEventArgs e)
        {
            // Hides the label whenever an option button loses focus; the next option button to
            // gain focus shows it again.
            this.LabelOptionValue.Visibility = Visibility.Hidden;
        }

        private void UpdateLabelOptionValue(Option option)
        {
            // Reads the value back from the Option, so the label always shows what the Option
            // currently holds.
            this.LabelValue.Content = option.GetCurrentValue();
        }


        private void OnGameButtonClick_Reset(object sender, EventArgs e)
        {
            // Any answer other than Yes leaves all settings untouched.
            if (W3MessageBox.ShowAsMessageBox(Properties.Resources.TitleReset, Properties.Resources.MessageReset, W3MessageBox.W3Buttons.YesNo) != W3MessageBox.W3DialogResult.Yes)
            {
                return;
            }

            // Moving focus off the option buttons first raises LostFocus on the focused one while
            // its handler is still attached, which hides the value label before the buttons are
            // removed.
            this.ButtonReset.HitButton.Focus();

            // Unregister event hanlders and release the options
            foreach (var tuple in this.EnumerateButtonOptions())
            {
                // Handlers are detached and each Option released before the buttons are dropped,
                // so no stale button or option remains tied to this page.
                tuple.Item1.GotFocus -= this.Button_GotFocus;
                tuple.Item1.LostFocus -= this.Button_LostFocus;
                tuple.Item2.Release();
            }

            // Cleared only after the loop, because EnumerateButtonOptions reads Children lazily
            // while the loop runs.
            this.StackPanelOptions.Children.Clear();
            VideoConfigFile.Reset();
            VideoProfileFile.Reset();
            MiscLauncherFile.Reset();
            // Rebuilds every button from the reset data and recomputes GlobalQualityCustomIndex
            // and the enabled state of the quality buttons.
            this.InitializeOptions();
        }

        private void OnGameButtonClick_Back(object sender, EventArgs e)
        {
            MainWindow.Instance.NavigateToSplash();
        }

        /// <summary>
        /// Returns null when the focused element is not a Button or its Tag holds no Option, for
        /// example when focus is on another control.
        /// </summary>
        private Option GetSelectedOption()
        {
            Button button = Keyboard.FocusedElement as Button;
            if (button == null)
            {
                return null;
            }
            return button.Tag as Option;
        }

        /// <summary>
        /// As a preview (tunnelling) handler this runs before the focused button sees the key;
        /// marking Left/Right handled stops their default focus movement only when an option was
        /// focused, so otherwise the keys behave normally.
        /// </summary>
        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Right)
            {
                if (this.SelectNextValue())
                {
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Left)
            {
                if (this.SelectPreviousValue())
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Returns false, doing nothing, when no option button has focus; otherwise it steps the
        /// option forward, refreshes the label, flags the change and plays the sound.
        /// </summary>
        private bool SelectNextValue()
        {
            Option option = this.GetSelectedOption();
            if (option == null)
            {
                return false;
            }
            option.NextOptionValue();
            this.UpdateLabelOptionValue(option);
            AreOptionsChanged = true;
            this.UpdateLabelOptionValue(option);
            this.SfxSwoosh.Play();
            return true;
        }

        /// <summary>
        /// Mirror of SelectNextValue that steps the focused option backward.
        /// </summary>
        private bool SelectPreviousValue()
        {
            Option option = this.GetSelectedOption();
            if (option == null)
            {
                return false;
            }
            option.PreviousOptionValue();
            this.UpdateLabelOptionValue(option);
            AreOptionsChanged = true;
            this.SfxSwoosh.Play();
            return true;
        }

        /// <summary>
        /// The on-screen arrows reuse the keyboard path, so they act on whichever option button
        /// currently has focus.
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
