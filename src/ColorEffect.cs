/*
 * Wraps the pixel shader file "ColorEffect.ps" as a WPF effect. Integer settings are turned into
 * float multipliers before they are stored in dependency properties, and those properties feed the
 * shader's constant registers. Density goes to c0, contrast to c1, brightness to c2 and the red,
 * green and blue balance to c3 through c5, while the input brush is sampler 0. The constructor
 * pushes every register once, and Apply attaches or detaches the effect on an element.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace GpuBasedCustomEffect
{
    public class ColorEffect : ShaderEffect
    {
        public ColorEffect()
        {
            // The PixelShader is a static field shared by all instances, so this line runs on
            // every construction and changes the mode for every ColorEffect at once.
            _pixelShader.ShaderRenderMode = System.Windows.Media.Effects.ShaderRenderMode.SoftwareOnly;

            this.PixelShader = _pixelShader;

            // Property-changed callbacks fire only when a value changes, so these calls are what
            // send the 0.0f metadata defaults to the registers.
            this.UpdateShaderValue(DensityProperty);
            this.UpdateShaderValue(ContrastProperty);
            this.UpdateShaderValue(BrightnessProperty);
            this.UpdateShaderValue(ColorBalanceRProperty);
            this.UpdateShaderValue(ColorBalanceGProperty);
            this.UpdateShaderValue(ColorBalanceBProperty);

            this.UpdateShaderValue(InputProperty);
        }


        /// <summary>
        /// Sends the current Input brush to sampler 0 again without assigning a new value.
        /// </summary>
        public void UpdateInputValue()
        {
            this.UpdateShaderValue(InputProperty);
        }

        public static readonly DependencyProperty InputProperty =
                ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(ColorEffect), 0, SamplingMode.Bilinear);

        static PixelShader _pixelShader = new PixelShader() { UriSource = Global.MakePackUri("ColorEffect.ps") };

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }



        /// <summary>
        /// Replaces any effect the element already had, or clears it when bEffect is false. Returns
        /// false, doing nothing, only when element is null.
        /// </summary>
        public bool Apply(UIElement element, bool bEffect)
        {
            if (element != null)
            {
                if (bEffect)
                    element.Effect = this;
                else
                    element.Effect = null;

                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// The property stores the converted multiplier, not the integer that was set, and the
        /// getter returns that multiplier truncated to int.
        /// </summary>
        public int ColorBalanceR
        {
            get { return (int)(float)GetValue(ColorBalanceRProperty); }
            set
            {
                // Positive values scale up by 1% per step and negative values divide by the
                // mirrored factor. So +50 gives 1.5, -50 gives 1/1.5 (about 0.667), and 0 gives
                // the neutral 1.0.
                float temp = 0.0f;
                if (value >= 0)
                    temp = (float)(1.0 + 0.01 * value);
                else
                    temp = (float)(1.0 / (1.0 - 0.01 * value));

                SetValue(ColorBalanceRProperty, temp); 
            }
        }

        public int ColorBalanceG
        {
            // Uses the same conversion as ColorBalanceR but writes to register c4. There is no
            // getter, so reading back needs GetValue, which returns the float multiplier.
            set
            {
                float temp = 0.0f;
                if (value >= 0)
                    temp = (float)(1.0 + 0.01 * value);
                else
                    temp = (float)(1.0 / (1.0 - 0.01 * value));

                SetValue(ColorBalanceGProperty, temp);
            }
        }

        public int ColorBalanceB
        {
            set
            {
                float temp = 0.0f;
                if (value >= 0)
                    temp = (float)(1.0 + 0.01 * value);
                else
                    temp = (float)(1.0 / (1.0 - 0.01 * value));

                SetValue(ColorBalanceBProperty, temp);
            }
        }

        /// <summary>
        /// Calling SetValue on these properties directly stores the float as given and skips the
        /// integer conversion done in the setters.
        /// </summary>
        public static readonly DependencyProperty ColorBalanceRProperty =
                DependencyProperty.Register("ColorBalanceR", typeof(float), typeof(ColorEffect),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(3)));

        public static readonly DependencyProperty ColorBalanceGProperty =
                DependencyProperty.Register("ColorBalanceG", typeof(float), typeof(ColorEffect),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(4)));

        public static readonly DependencyProperty ColorBalanceBProperty =
            DependencyProperty.Register("ColorBalanceB", typeof(float), typeof(ColorEffect),
            new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(5)));


        public int Density
        {
            get { return (int)(float)GetValue(DensityProperty); }
            set
            {
                // From -25 upward the step is 2%: 25 gives 1.5 and -25 gives about 0.667. Below
                // -25 the result is negative at 2.55 per step, so -26 gives -2.55 and -30 gives
                // -12.75.
                float temp = 0.0f;
                if (value >= -25)
                {
                    if (value >= 0)
                        temp = (float)(1.0 + 0.02 * value);
                    else
                        temp = (float)(1.0 / (1.0 - 0.02 * value));
                }
                else
                {
                    temp = (float)(2.55 * (value + 25.0));
                }
                    
                    SetValue(DensityProperty, temp); 
            }
        }

        public static readonly DependencyProperty DensityProperty =
                DependencyProperty.Register("Density", typeof(float), typeof(ColorEffect),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(0)));

        public int ContrastValue
        {
            get { return (int)(float)GetValue(ContrastProperty); }
            set
            {
                // With a 2% step, 50 gives 2.0 and -50 gives 1/2.0 = 0.5.
                float temp = 0.0f;
                if (value >= 0)
                    temp = (float)(1.0 + 0.02 * value);
                else
                    temp = (float)(1.0 / (1.0 - 0.02 * value));

                SetValue(ContrastProperty, temp); 
            }
        }

        public static readonly DependencyProperty ContrastProperty =
                DependencyProperty.Register("Contrast", typeof(float), typeof(ColorEffect),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(1)));

        public int Brightness
        {
            get { return (int)(float)GetValue(BrightnessProperty); }
            set 
            {
                // Only 0 to 3 are mapped, to 1.0, 1.4, 1.8 and 2.2. Any other value falls back to
                // 1.8, the same result as 2, and the getter then returns 1.
                float Gray = 1.8f;
                if (value == 0)
                    Gray = 1.0f;
                else if (value == 1)
                    Gray = 1.4f;
                else if (value == 2)
                    Gray = 1.8f;
                else if (value == 3)
                    Gray = 2.2f;


                SetValue(BrightnessProperty, Gray); 
            }
        }

        public static readonly DependencyProperty BrightnessProperty =
                DependencyProperty.Register("Brightness", typeof(float), typeof(ColorEffect),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(2)));

    }
}
