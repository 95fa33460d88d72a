/*
 * Drives "MonoEffect.ps" from a point (x, y). SetParam turns the point into a hue angle and a
 * strength, then derives a channel level near mid-grey and a balance term for each of red, green
 * and blue. The levels go to registers c0 to c2 and the balance terms to c3 to c5, with the input
 * brush as sampler 0. Until SetParam runs, all six registers hold the 0.0f defaults pushed by the
 * constructor, not mid-grey.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace GpuBasedCustomEffect
{
    internal class MonoEffect : ShaderEffect
    {
        public MonoEffect()
        {
            // The static shader is shared, so this applies to every MonoEffect instance.
            _pixelShader.ShaderRenderMode = System.Windows.Media.Effects.ShaderRenderMode.SoftwareOnly;

            this.PixelShader = _pixelShader;

            this.UpdateShaderValue(RFlagProperty);
            this.UpdateShaderValue(GFlagProperty);
            this.UpdateShaderValue(BFlagProperty);
            this.UpdateShaderValue(ColorBalanceRProperty);
            this.UpdateShaderValue(ColorBalanceGProperty);
            this.UpdateShaderValue(ColorBalanceBProperty);
            this.UpdateShaderValue(InputProperty);
        }


        public void UpdateInputValue()
        {
            this.UpdateShaderValue(InputProperty);
        }

        public static readonly DependencyProperty InputProperty =
                ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(MonoEffect), 0, SamplingMode.Bilinear);

        static PixelShader _pixelShader = new PixelShader() { UriSource = Global.MakePackUri("MonoEffect.ps") };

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

        /// <summary>
        /// Scales both coordinates by 0.1/255, so 255 becomes 0.1. For inputs within ±255 the
        /// strength m is at most about 0.141. Always returns true.
        /// </summary>
        public bool SetParam(int x, int y)
        {
            double a = 0.1 * x /255;
            double b = 0.1 * y /255;

            double m = System.Math.Sqrt(a * a + b * b);

            double theta=0;
            double R = 0.5;
            double G = 0.5;
            double B = 0.5;

            // Atan2 yields -180 to 180 degrees, with positive y counterclockwise from positive x.
            // Adding 360 to negative angles folds them into 0 up to 360.
            theta = System.Math.Atan2(b, a) * 360.0 / (2.0 * System.Math.PI);

            if (theta < 0.0)
                theta += 360.0;

            // Six 60-degree sectors each ramp one channel between 0.5+m and 0.5-m while the other
            // two sit at those extremes, so neighbouring sectors agree at their edges. For
            // example, x=255, y=0 gives m=0.1, theta=0, R=0.6, G=0.6 and B=0.4.
            if ((theta >= 0.0) && (theta < 60.0))
            {
                R = 0.5 + m - 2.0 * m * theta / 60.0;
                G = 0.5 + m;
                B = 0.5 - m;

            }
            else if ((theta >= 60.0) && (theta < 120.0))
            {
                R = 0.5 - m;
                G = 0.5 + m;
                B = 0.5 - m + 2.0 * m * (theta - 60.0) / 60.0;
            }
            else if ((theta >= 120.0) && (theta < 180.0))
            {
                R = 0.5 - m;
                G = 0.5 + m - 2.0 * m * (theta - 120.0) / 60.0;
                B = 0.5 + m;
            }
            else if ((theta >= 180.0) && (theta < 240.0))
            {
                R = 0.5 - m + 2.0 * m * (theta - 180.0) / 60.0;
                G = 0.5 - m;
                B = 0.5 + m;

            }
            else if ((theta >= 240.0) && (theta < 300.0))
            {
                R = 0.5 + m;
                G = 0.5 - m;
                B = 0.5 + m - 2.0 * m * (theta - 240.0) / 60.0;
            }
            else if ((theta >= 300.0) && (theta < 360.0))
            {
                R = 0.5 + m;
                G = 0.5 - m + 2.0 * m * (theta - 300.0) / 60.0;
                B = 0.5 - m;
            }


            // Each term is (d*d - 0.25) / (2d), where d is the channel's offset from 0.5. With
            // d=0.1 that is (0.01-0.25)/0.2 = -1.2, and d=-0.1 gives 1.2.
            double r_balance;
            r_balance = R - 0.5;


            if (0.0 != r_balance)
            {
                // Offsets under 0.002 snap to zero and the channel to 0.5, since a divisor that
                // small would give a term near 0.25/0.004 = 62.5 in size. An offset of exactly
                // zero skips the division entirely.
                if (System.Math.Abs(r_balance) < 0.002)
                {
                    r_balance = 0;
                    R = 0.5;
                }
                else
                {
                    r_balance = (r_balance * r_balance - 0.25) / (2.0 * r_balance);
                }
            }

            double g_balance;
            g_balance = G - 0.5;
            if (0.0 != g_balance)
            {
                if (System.Math.Abs(g_balance) < 0.002)
                {
                    g_balance = 0;
                    G = 0.5;
                }
                else
                {
                    g_balance = (g_balance * g_balance - 0.25) / (2.0 * g_balance);
                }
            }

            double b_balance;
            b_balance = B - 0.5;

            if (0.0 != b_balance)
            {
                if (System.Math.Abs(b_balance) < 0.002)
                {
                    b_balance = 0;
                    B = 0.5;
                }
                else
                {
                    b_balance = (b_balance * b_balance - 0.25) / (2.0 * b_balance);
                }
            }

            // Each SetValue fires its own register callback, so the six registers are updated one
            // at a time.
            SetValue(ColorBalanceRProperty, (float)(r_balance));
            SetValue(ColorBalanceGProperty, (float)(g_balance));
            SetValue(ColorBalanceBProperty, (float)(b_balance));
           
            SetValue(RFlagProperty, (float)(R));
            SetValue(GFlagProperty, (float)(G));
            SetValue(BFlagProperty, (float)(B));

           return true;
        }


        /// <summary>
        /// These are written only through SetParam; there are no CLR property wrappers for them.
        /// </summary>
        public static readonly DependencyProperty RFlagProperty =
                DependencyProperty.Register("RFlag", typeof(float), typeof(MonoEffect),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(0)));

        public static readonly DependencyProperty GFlagProperty =
                DependencyProperty.Register("GFlag", typeof(float), typeof(MonoEffect),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(1)));

        public static readonly DependencyProperty BFlagProperty =
                DependencyProperty.Register("BFlag", typeof(float), typeof(MonoEffect),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(2)));

        public static readonly DependencyProperty ColorBalanceRProperty =
                DependencyProperty.Register("ColorBalanceR", typeof(float), typeof(MonoEffect),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(3)));

        public static readonly DependencyProperty ColorBalanceGProperty =
                DependencyProperty.Register("ColorBalanceG", typeof(float), typeof(MonoEffect),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(4)));

        public static readonly DependencyProperty ColorBalanceBProperty =
                DependencyProperty.Register("ColorBalanceB", typeof(float), typeof(MonoEffect),
                new UIPropertyMetadata(0.0f, PixelShaderConstantCallback(5)));
    }
}
