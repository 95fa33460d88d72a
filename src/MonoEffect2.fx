// MonoEffect2's pixel shader: toned monochrome from the balance terms alone (c0-c2); the side of
// each arc is the opposite of its balance term's sign.
#include "Effect.fxh"

float balanceR : register(c0);
float balanceG : register(c1);
float balanceB : register(c2);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    float4 c = tex2D(input, uv);
    float3 balance = float3(balanceR, balanceG, balanceB);
    return float4(ToneArc(Luminance(c.rgb), balance, -sign(balance)), c.a);
}
