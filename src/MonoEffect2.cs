using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Runtime.InteropServices;
using System;

namespace GpuBasedCustomEffect
{
    class MonoEffect2 : ShaderEffect

    {
        private dllwrapper dllWrapper;

        public MonoEffect2()
        {
            // _pixelShader is static and shared, so this mode setting applies to every MonoEffect2
            // instance.
            _pixelShader.ShaderRenderMode = ShaderRenderMode.SoftwareOnly;
            PixelShader = _pixelShader;
            // Pushes each property's current value into its shader register, so the shader starts
            // with the defaults of 0 before any SetParam call.
            UpdateShaderValue(ColorBalanceRProperty);
            UpdateShaderValue(ColorBalanceGProperty);
            UpdateShaderValue(ColorBalanceBProperty);
            UpdateShaderValue(InputProperty);
            dllWrapper = new dllwrapper();
        }

        public void UpdateInputValue()
        {
            UpdateShaderValue(InputProperty);
        }

        /// <summary>
        /// Bound to sampler register 0 through InputProperty.
        /// </summary>
        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }
        /// <summary>
        /// Returns false only for a null element. Passing false clears whatever effect the element
        /// has, even one that is not this instance.
        /// </summary>
        public bool Apply(UIElement element, bool bEffect)
        {

            if (element != null)
            {
                if (bEffect == true)
                {
                    element.Effect = this;
                }
                else
                {
                    element.Effect = null;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always returns true; x and y go unchanged to the native call.
        /// </summary>
        public bool SetParam(int x, int y)
        {
            double[] ret;
            ret = new double[3];

            // Allocate some unmanaged intralized memory
            IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(double)) * ret.Length);
            try
            {
                // Call the function
                dllWrapper.wrapper_mcafunc6(x, y, unmanagedPointer);

                // Copy the data out of the unmanaged pointer into our managed output array
                Marshal.Copy(unmanagedPointer, ret, 0, ret.Length);
            }
            finally
            {
                // Freed only after the copy, because the buffer must stay valid until its three
                // doubles (3 × 8 = 24 bytes) are read into ret; also freed when the call throws.
                Marshal.FreeCoTaskMem(unmanagedPointer);
            }
            // Each value is cast to float because the properties are registered as float, and
            // SetValue rejects a boxed double. They land in shader constant registers 0, 1 and 2.
            SetValue(ColorBalanceRProperty, (float)ret[0]);
            SetValue(ColorBalanceGProperty, (float)ret[1]);
            SetValue(ColorBalanceBProperty, (float)ret[2]);
            return true;
        }

        private static PixelShader _pixelShader = new PixelShader() { UriSource = Global.MakePackUri("MonoEffect2.ps") };

        //
        // Summary:
        //     Identifies the PixelShader.SamplerInput dependency property.
        public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(MonoEffect2), 0, SamplingMode.Bilinear);
        //
        // Summary:
        //     Identifies the ColorBalanceR dependency property.
        public static readonly DependencyProperty ColorBalanceRProperty = DependencyProperty.Register("ColorBalanceR", typeof(float), typeof(MonoEffect2), new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(0)));
        //
        // Summary:
        //     Identifies the ColorBalanceG dependency property.
        public static readonly DependencyProperty ColorBalanceGProperty = DependencyProperty.Register("ColorBalanceG", typeof(float), typeof(MonoEffect2), new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(1)));
        //
        // Summary:
        //     Identifies the ColorBalanceB dependency property.
        public static readonly DependencyProperty ColorBalanceBProperty = DependencyProperty.Register("ColorBalanceB", typeof(float), typeof(MonoEffect2), new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(2)));
    }
}
