// MonoEffect's pixel shader: toned monochrome. c0-c2 hold the tint of R, G and B around 0.5,
// c3-c5 the balance terms that SetParam derives from it.
#include "Effect.fxh"

float tintR : register(c0);
float tintG : register(c1);
float tintB : register(c2);
float balanceR : register(c3);
float balanceG : register(c4);
float balanceB : register(c5);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    float4 c = tex2D(input, uv);
    float3 tint = float3(tintR, tintG, tintB);
    float3 balance = float3(balanceR, balanceG, balanceB);
    return float4(ToneArc(Luminance(c.rgb), balance, sign(tint - 0.5)), c.a);
}
