/*
 * Uses the same four-register layout as GrayScaleEffect with the shader "GrayScaleEffect2.ps".
 * Monotone is still scaled locally. Density and contrast come from native exports through
 * dllwrapper, and brightness is the integer cast to float. A new dllwrapper is built at the end of
 * each construction, after the default register values have been pushed.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace GpuBasedCustomEffect
{
    public class GrayScaleEffect2 : ShaderEffect
    {
        /// <summary>
        /// Must exist before the Density or ContrastValue setters run; the constructor assigns it
        /// last.
        /// </summary>
        private dllwrapper dllWrapper;
        public GrayScaleEffect2()
        {
            // This changes the static shader shared by every GrayScaleEffect2.
            _pixelShader.ShaderRenderMode = System.Windows.Media.Effects.ShaderRenderMode.SoftwareOnly;

            this.PixelShader = _pixelShader;

            this.UpdateShaderValue(MonoToneProperty);
            this.UpdateShaderValue(DensityProperty);
            this.UpdateShaderValue(ContrastProperty);
            this.UpdateShaderValue(BrightnessProperty);

            this.UpdateShaderValue(InputProperty);
            dllWrapper = new dllwrapper();
        }


        public void UpdateInputValue()
        {
            this.UpdateShaderValue(InputProperty);
        }

        public static readonly DependencyProperty InputProperty =
                ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(GrayScaleEffect2), 0, SamplingMode.Bilinear);

        static PixelShader _pixelShader = new PixelShader() { UriSource = Global.MakePackUri("GrayScaleEffect2.ps") };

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

        public int MonoToneValue
        {
            get { return (int)(float)GetValue(MonoToneProperty); }
            set
            {
                // The scaling is local, not native: 100 stores 0.4 and the getter then returns 0.
                SetValue(MonoToneProperty, (float)(value * 0.004));
            }
        }

        public static readonly DependencyProperty MonoToneProperty =
                DependencyProperty.Register("MonoTone", typeof(float), typeof(GrayScaleEffect2),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(0)));

        public int Density
        {
            get { return (int)(float)GetValue(DensityProperty); }
            set
            {
                // The native result goes to register c1 unchanged, so the getter returns it
                // truncated.
                SetValue(DensityProperty, dllWrapper.wrapper_mcafunc5(value));
            }
        }

        public static readonly DependencyProperty DensityProperty =
                DependencyProperty.Register("Density", typeof(float), typeof(GrayScaleEffect2),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(1)));

        public int ContrastValue
        {
            get { return (int)(float)GetValue(ContrastProperty); }
            set
            {
                // The native result goes to register c2 unchanged, so the getter returns it
                // truncated.
                SetValue(ContrastProperty, dllWrapper.wrapper_mcafunc4(value));
            }
        }

        public static readonly DependencyProperty ContrastProperty =
                DependencyProperty.Register("Contrast", typeof(float), typeof(GrayScaleEffect2),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(2)));

        public int Brightness
        {
            get { return (int)(float)GetValue(BrightnessProperty); }
            set 
            {
                // There is no mapping here: 3 is stored as 3.0f in register c3.
                SetValue(BrightnessProperty, (float)value);
            }
        }
 
        public static readonly DependencyProperty BrightnessProperty =
                DependencyProperty.Register("Brightness", typeof(float), typeof(GrayScaleEffect2),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(3)));
    }
}
