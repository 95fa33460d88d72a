/*
 * Uses the same register layout as ColorEffect with the shader "ColorEffect2.ps". The balance,
 * contrast and density setters pass their integer to exported functions of a native library
 * through dllwrapper and store the float that comes back. Brightness is stored as its integer cast
 * to float. Each instance builds its own dllwrapper, so the library path and exports are resolved
 * again for every constructed effect.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace GpuBasedCustomEffect
{
    public class ColorEffect2 : ShaderEffect
    {
        /// <summary>
        /// Assigned at the end of the constructor. The native-backed setters below depend on it
        /// being set.
        /// </summary>
        private dllwrapper dllWrapper;
        public ColorEffect2()
        {
            // The PixelShader is static and shared, so this mode change applies to every
            // ColorEffect2 instance.
            _pixelShader.ShaderRenderMode = System.Windows.Media.Effects.ShaderRenderMode.SoftwareOnly;

            this.PixelShader = _pixelShader;

            // These only push the 0.0f defaults, so they need no native call and can run before
            // dllWrapper exists.
            this.UpdateShaderValue(DensityProperty);
            this.UpdateShaderValue(ContrastProperty);
            this.UpdateShaderValue(BrightnessProperty);
            this.UpdateShaderValue(ColorBalanceRProperty);
            this.UpdateShaderValue(ColorBalanceGProperty);
            this.UpdateShaderValue(ColorBalanceBProperty);
            this.UpdateShaderValue(InputProperty);
            dllWrapper = new dllwrapper();
        }


        public void UpdateInputValue()
        {
            this.UpdateShaderValue(InputProperty);
        }

        public static readonly DependencyProperty InputProperty =
                ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(ColorEffect2), 0, SamplingMode.Bilinear);

        static PixelShader _pixelShader = new PixelShader() { UriSource = Global.MakePackUri("ColorEffect2.ps") };

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }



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


        public int ColorBalanceR
        {
            get { return (int)(float)GetValue(ColorBalanceRProperty); }
            set
            {
                // The native function's result is stored unchanged, so the getter returns that
                // float truncated rather than the integer passed in.
                SetValue(ColorBalanceRProperty, dllWrapper.wrapper_mcafunc3(value)); 
            }
        }

        public int ColorBalanceG
        {
            set
            {
                // Uses the same native function as the red channel but writes to register c4. This
                // property has no getter.
                SetValue(ColorBalanceGProperty, dllWrapper.wrapper_mcafunc3(value));
            }
        }

        public int ColorBalanceB
        {
            set
            {
                SetValue(ColorBalanceBProperty, dllWrapper.wrapper_mcafunc3(value));
            }
        }

        public static readonly DependencyProperty ColorBalanceRProperty =
                DependencyProperty.Register("ColorBalanceR", typeof(float), typeof(ColorEffect2),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(3)));

        public static readonly DependencyProperty ColorBalanceGProperty =
                DependencyProperty.Register("ColorBalanceG", typeof(float), typeof(ColorEffect2),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(4)));

        public static readonly DependencyProperty ColorBalanceBProperty =
            DependencyProperty.Register("ColorBalanceB", typeof(float), typeof(ColorEffect2),
            new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(5)));

        public int ContrastValue
        {
            get { return (int)(float)GetValue(ContrastProperty); }
            set
            {
                // Calls a different export from the balance setters. The result goes to register
                // c1.
                SetValue(ContrastProperty, dllWrapper.wrapper_mcafunc4(value)); 
            }
        }

        public static readonly DependencyProperty ContrastProperty =
                DependencyProperty.Register("Contrast", typeof(float), typeof(ColorEffect2),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(1)));

        public int Brightness
        {
            get { return (int)(float)GetValue(BrightnessProperty); }
            set 
            {
                // There is no lookup table here, so 2 is stored as 2.0f, whereas ColorEffect maps
                // 0 to 3 onto fixed multipliers.
                SetValue(BrightnessProperty, (float)value); 
            }
        }

        public static readonly DependencyProperty BrightnessProperty =
                DependencyProperty.Register("Brightness", typeof(float), typeof(ColorEffect2),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(2)));

        public int Density
        {
            get { return (int)(float)GetValue(DensityProperty); }
            set
            {
                // Goes through a third export; the result lands in register c0.
                SetValue(DensityProperty, dllWrapper.wrapper_mcafunc5(value)); 
            }
        }

        public static readonly DependencyProperty DensityProperty =
                DependencyProperty.Register("Density", typeof(float), typeof(ColorEffect2),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(0)));
    }
}
