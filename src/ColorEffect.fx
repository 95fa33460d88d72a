// ColorEffect's pixel shader: colour balance, density, contrast and brightness.
// ColorEffect2.fx includes it with RAW_LEVEL defined.
#include "Effect.fxh"

float density : register(c0);
float contrast : register(c1);
float brightness : register(c2);
float balanceR : register(c3);
float balanceG : register(c4);
float balanceB : register(c5);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    float4 c = tex2D(input, uv);
    float3 rgb = saturate(c.rgb * float3(balanceR, balanceG, balanceB));
    rgb = Density(rgb, density);
    rgb = ContrastBrightness(rgb, contrast, GAMMA(brightness));
    return float4(rgb, c.a);
}
