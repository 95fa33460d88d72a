/*
 * Wraps "GrayScaleEffect.ps" with four float constants: monotone in c0, density in c1, contrast in
 * c2 and brightness in c3, plus the input brush as sampler 0. The integer setters use the same
 * conversions as ColorEffect. The register order differs, so density, contrast and brightness go
 * to different registers than in that shader. The constructor first sends the 0.0f defaults to
 * every register.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace GpuBasedCustomEffect
{
    public class GrayScaleEffect : ShaderEffect
    {
        public GrayScaleEffect()
        {
            // The static shader is shared by all instances, so each construction resets its mode.
            _pixelShader.ShaderRenderMode = System.Windows.Media.Effects.ShaderRenderMode.SoftwareOnly;

            this.PixelShader = _pixelShader;

            // Defaults reach the shader only through these calls, because property callbacks fire
            // only on a change.
            this.UpdateShaderValue(MonoToneProperty);
            this.UpdateShaderValue(DensityProperty);
            this.UpdateShaderValue(ContrastProperty);
            this.UpdateShaderValue(BrightnessProperty);
            
            this.UpdateShaderValue(InputProperty);
        }


        public void UpdateInputValue()
        {
            this.UpdateShaderValue(InputProperty);
        }

        public static readonly DependencyProperty InputProperty =
                ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(GrayScaleEffect), 0, SamplingMode.Bilinear);

        static PixelShader _pixelShader = new PixelShader() { UriSource = Global.MakePackUri("GrayScaleEffect.ps") };

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }



        /// <summary>
        /// Returns false only for a null element; otherwise it sets or clears the element's Effect.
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
  
        public int MonoToneValue
        {
            // Truncates the stored factor, so setting 100 stores 0.4 and reads back as 0.
            get { return (int)(float)GetValue(MonoToneProperty); }
            set 
            {
                // Example: 250 gives 1.0, which the getter returns truncated to int.
                SetValue( MonoToneProperty, (float)(value  * 0.004)); 
            }
        }

        public static readonly DependencyProperty MonoToneProperty =
                DependencyProperty.Register("MonoTone", typeof(float), typeof(GrayScaleEffect),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(0)));

        public int Density
        {
            get { return (int)(float)GetValue(DensityProperty); }
            set
            {
                // A value of 25 gives 1.5 and -25 gives about 0.667. Below -25 the result turns
                // negative, so -30 gives 2.55 × -5 = -12.75.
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
                DependencyProperty.Register("Density", typeof(float), typeof(GrayScaleEffect),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(1)));

        public int ContrastValue
        {
            get { return (int)(float)GetValue(ContrastProperty); }
            set
            {
                // The step is 2%, so 50 gives 2.0 and -50 gives 0.5.
                float temp = 0.0f;
                if (value >= 0)
                    temp = (float)(1.0 + 0.02 * value);
                else
                    temp = (float)(1.0 / (1.0 - 0.02 * value));

                SetValue(ContrastProperty, temp); 
            }
        }

        public static readonly DependencyProperty ContrastProperty =
                DependencyProperty.Register("Contrast", typeof(float), typeof(GrayScaleEffect),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(2)));

        public int Brightness
        {
            get { return (int)(float)GetValue(BrightnessProperty); }
            set 
            {
                // Values 0 to 3 map to 1.0, 1.4, 1.8 and 2.2. Anything else stores 1.8.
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
                DependencyProperty.Register("Brightness", typeof(float), typeof(GrayScaleEffect),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(3)));
    }
}
