/*
 * Shows a picture given on the command line and lets the window's controls pick one of six effect
 * objects and set its parameters. The window keeps one instance of each effect for its whole life,
 * so each one remembers the last values sent to it while another is selected. Every control change
 * goes through one handler. It reads all the sliders as whole numbers, sets only the values the
 * selected effect takes, and then applies that effect.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace GpuBasedCustomEffect
{
    /// <summary>
    /// Shows the picture named by the first command-line argument with the chosen effect. The
    /// sliders reach the effects through their int setters and SetParam, so each class's own
    /// curves are applied.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// These instances are created with the window and reused on every change, not rebuilt.
        /// </summary>
        private ColorEffect colorEffect = new ColorEffect();
        private ColorEffect2 colorEffect2 = new ColorEffect2();
        private GrayScaleEffect grayScaleEffect = new GrayScaleEffect();
        private GrayScaleEffect2 grayScaleEffect2 = new GrayScaleEffect2();
        private MonoEffect monoEffect = new MonoEffect();
        private MonoEffect2 monoEffect2 = new MonoEffect2();

        public MainWindow()
        {
            InitializeComponent();

            // Element 0 is the program's own path, so a picture loads only when a real argument
            // follows it.
            string[] cmds = Environment.GetCommandLineArgs();
            // GetFullPath turns a relative argument such as "a.png" into an absolute path before
            // it goes into the Uri.
            if (cmds.Length > 1)
                picture.Source = new BitmapImage(new Uri(Path.GetFullPath(cmds[1])));
        }

        /// <summary>
        /// Sends the current settings to the chosen effect and puts it on the picture; "none"
        /// removes any effect. Changes raised while the window is still being loaded are skipped.
        /// </summary>
        private void Setting_Changed(object sender, RoutedEventArgs e)
        {
            // XAML loading can set slider values and raise this handler before later controls such
            // as effectBox are assigned.
            if (!IsInitialized)
                return;

            // The casts truncate toward zero, so a slider at 12.7 sends 12 and one at -3.9 sends
            // -3.
            int density = (int)densitySlider.Value;
            int contrast = (int)contrastSlider.Value;
            int brightness = (int)brightnessSlider.Value;
            int balanceR = (int)balanceRSlider.Value;
            int balanceG = (int)balanceGSlider.Value;
            int balanceB = (int)balanceBSlider.Value;
            int monoTone = (int)monoToneSlider.Value;
            int tintX = (int)tintXSlider.Value;
            int tintY = (int)tintYSlider.Value;

            // Index 0, and -1 when nothing is selected, both fall to default.
            switch (effectBox.SelectedIndex)
            {
                case 1:
                    colorEffect.Density = density;
                    colorEffect.ContrastValue = contrast;
                    colorEffect.Brightness = brightness;
                    colorEffect.ColorBalanceR = balanceR;
                    colorEffect.ColorBalanceG = balanceG;
                    colorEffect.ColorBalanceB = balanceB;
                    colorEffect.Apply(picture, true);
                    break;
                case 2:
                    colorEffect2.Density = density;
                    colorEffect2.ContrastValue = contrast;
                    colorEffect2.Brightness = brightness;
                    colorEffect2.ColorBalanceR = balanceR;
                    colorEffect2.ColorBalanceG = balanceG;
                    colorEffect2.ColorBalanceB = balanceB;
                    colorEffect2.Apply(picture, true);
                    break;
                case 3:
                    // The grayscale effects take the tone value in place of the three balance
                    // values.
                    grayScaleEffect.MonoToneValue = monoTone;
                    grayScaleEffect.Density = density;
                    grayScaleEffect.ContrastValue = contrast;
                    grayScaleEffect.Brightness = brightness;
                    grayScaleEffect.Apply(picture, true);
                    break;
                case 4:
                    grayScaleEffect2.MonoToneValue = monoTone;
                    grayScaleEffect2.Density = density;
                    grayScaleEffect2.ContrastValue = contrast;
                    grayScaleEffect2.Brightness = brightness;
                    grayScaleEffect2.Apply(picture, true);
                    break;
                case 5:
                    // The mono effects take only the two tint values, passed together through
                    // SetParam.
                    monoEffect.SetParam(tintX, tintY);
                    monoEffect.Apply(picture, true);
                    break;
                case 6:
                    monoEffect2.SetParam(tintX, tintY);
                    monoEffect2.Apply(picture, true);
                    break;
                default:
                    colorEffect.Apply(picture, false);
                    break;
            }
        }
    }
}
