// GrayScaleEffect's pixel shader: mono tone, density, contrast and brightness.
// GrayScaleEffect2.fx includes it with RAW_LEVEL defined.
#include "Effect.fxh"

float monoTone : register(c0);
float density : register(c1);
float contrast : register(c2);
float brightness : register(c3);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    float4 c = tex2D(input, uv);
    float3 rgb = lerp(c.rgb, Luminance(c.rgb), monoTone);
    rgb = Density(rgb, density);
    rgb = ContrastBrightness(rgb, contrast, GAMMA(brightness));
    return float4(rgb, c.a);
}
