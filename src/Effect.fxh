// Pieces shared by the effects' pixel shaders (ps_2_0). The input picture is sampler s0; each
// colour value runs from 0 to 1, and alpha is kept as sampled.

sampler2D input : register(s0);

// The brightness gamma: ColorEffect and GrayScaleEffect send it mapped from the level (1.0, 1.4,
// 1.8 or 2.2); the "2" effects send the raw level 0 to 3, defining RAW_LEVEL.
#ifdef RAW_LEVEL
#define GAMMA(level) (1.0 + 0.4 * (level))
#else
#define GAMMA(gamma) (gamma)
#endif

float Luminance(float3 c)
{
    return dot(c, float3(0.299, 0.587, 0.114));
}

// Density above 0 is the multiplier of the picture's density (above 1 darker); 0 and below is the
// low range: the multiplier of -25 (1/1.5), then lighter by the offset (0 to -63.75 of 255).
float3 Density(float3 c, float density)
{
    float3 dense = pow(saturate(c), density);
    float3 light = pow(saturate(c), 1.0 / 1.5) - density / 255.0;
    return saturate(density > 0 ? dense : light);
}

// Contrast about mid-grey, then brightness as the gamma 1/G.
float3 ContrastBrightness(float3 c, float contrast, float gamma)
{
    c = saturate((c - 0.5) * contrast + 0.5);
    return saturate(pow(c, 1.0 / gamma));
}

// Carries the luminance y along the circular arc through (0, 0), (0.5, tint) and (1, 1) whose
// centre stands at height balance; side is the sign of tint - 0.5 (0 leaves y).
float3 ToneArc(float y, float3 balance, float3 side)
{
    return saturate(y + balance + side * sqrt(0.25 + balance * balance - (y - 0.5) * (y - 0.5)));
}
