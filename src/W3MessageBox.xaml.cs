/*
 * Provides a modal, styled message box. The static ShowAsMessageBox builds the window, sets up
 * either a lone Back button or a Yes/No pair, blocks in ShowDialog, and returns whatever result
 * the button handlers stored. Escape, or B while Right Ctrl is held, acts like the No/Back button.
 * Key and mouse handlers also record the last input type on LauncherSettings.Instance. Keyboard
 * focus changes play a click sound, except for the first one after each activation.
 */
using Shared;
using Shared.Win32;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace W3Launcher
{
    /// <summary>
    /// Interaction logic for W3MessageBox.xaml
    /// </summary>
    public partial class W3MessageBox : Window
    {
        public enum W3DialogResult
        {
            /// <summary>
            /// Invalid is the default value of result, so it is returned when the window closes
            /// without going through a Yes or No handler.
            /// </summary>
            Invalid,
            Back,
            Yes,
            No
        }


        public enum W3Buttons
        {
            Back,
            YesNo
        }

        W3Buttons buttons;
        W3DialogResult result;

        /// <summary>
        /// The constructor has default private access, so instances come only from
        /// ShowAsMessageBox.
        /// </summary>
        W3MessageBox()
        {
            InitializeComponent();

            // sound hijacking: whenever the window shows, it auto focuses first element.
            // instead, we want to focus the last child.
            this.Loaded += (object sender, RoutedEventArgs e) =>
            {
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            };
        }

        public static W3DialogResult ShowAsMessageBox(string caption, string message, W3Buttons buttons)
        {
            // The title's characters are spaced out, so "Error" becomes "E r r o r".
            caption = string.Join(" ", caption.ToCharArray());
            W3MessageBox messageBox = new W3MessageBox();
            messageBox.buttons = buttons;
            messageBox.LabelTitle.Content = caption;
            messageBox.TextBlockMessage.Text = message;
            
            if(buttons==W3Buttons.Back)
            {
                // Hidden still reserves the Yes button's space in the layout. In this mode the No
                // button serves as Back.
                messageBox.ButtonYes.Visibility = Visibility.Hidden;
                messageBox.ButtonNo.UserFacingText = Properties.Resources.Back;
            }
            else
            {
                messageBox.ButtonYes.UserFacingText = Properties.Resources.Yes;
                messageBox.ButtonNo.UserFacingText = Properties.Resources.No;
            }
            messageBox.ButtonNo.Focus();
            
            messageBox.ShowDialog();
            // ShowDialog returns only after Close, so result already holds the value the handler
            // set.
            return messageBox.result;
        }

        public static W3DialogResult ShowAsMessageBox(string caption, string message)
        {
            return ShowAsMessageBox(caption, message, W3Buttons.Back);
        }

        SoundEffect sfxClick = new SoundEffect(16, "click.wav", .125f);

        private void ButtonOkay_GameButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Holding Right Ctrl is taken to mean controller input; any other key press marks
            // keyboard input.
            bool controllerEnabled
                = Keyboard.IsKeyDown(Key.RightCtrl);
            LauncherSettings.Instance.LastInputType
                = controllerEnabled ? InputType.Controller : InputType.Keyboard;


            if (e.Key == Key.Escape)
            {
                ButtonNo_GameButtonClick(null, null);
            }
            // The non-short-circuit & gives the same result as && here, because both operands are
            // plain booleans.
            if(e.Key==Key.B & controllerEnabled)
            {
                ButtonNo_GameButtonClick(null, null);
            }
        }

        private void ButtonYes_GameButtonClick(object sender, EventArgs e)
        {
            result = W3DialogResult.Yes;
            Close();
        }

        private void ButtonNo_GameButtonClick(object sender, EventArgs e)
        {
            // The same button yields No in YesNo mode and Back in Back mode, so callers can tell
            // the two modes apart.
            if (buttons == W3Buttons.YesNo)
                result = W3DialogResult.No;
            else
                result = W3DialogResult.Back;
            
            Close();
        }

        int ignoreSfxClick = 0;
        private void Window_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (ignoreSfxClick > 0)
            {
                --ignoreSfxClick;
                return;
            }

            sfxClick.Play();
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // Each activation lets one later focus change pass silently; activations accumulate,
            // so each one skips one sound.
            ++ignoreSfxClick;
            mouseMoveCounter = 0;
        }

        int mouseMoveCounter = 0;
        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            // Only every sixth move since the last reset switches the input type to Mouse, so
            // small stray movements don't override keyboard or controller. Activation resets the
            // count.
            if (++mouseMoveCounter > 5)
            {
                mouseMoveCounter = 0;
                LauncherSettings.Instance.LastInputType = InputType.Mouse;
            }
        }
    }
}
