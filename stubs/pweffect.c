/*
 * Stand-in for the native curve library pweffect.dll that dllwrapper loads from beside
 * pveffect.exe. The maker's library can't be had; this replacement computes the curves that
 * ColorEffect2, GrayScaleEffect2 and MonoEffect2 ask it for, in the same forms as their managed
 * twins ColorEffect, GrayScaleEffect and MonoEffect. Four undecorated cdecl exports.
 */
#include <math.h>

#ifdef _WIN32
#define PWEFFECT_API __declspec(dllexport)
#define PWEFFECT_CALL __cdecl
#else
#define PWEFFECT_API
#define PWEFFECT_CALL
#endif

#define PWEFFECT_PI 3.14159265358979323846

/* Symmetric multiplier: 1 + step * value from 0 up, the reciprocal of 1 - step * value below. */
static float multiplier(int value, double step)
{
    if (value >= 0)
        return (float)(1.0 + step * value);
    return (float)(1.0 / (1.0 - step * value));
}

/* Colour balance of one channel: 50 gives 1.5, -50 gives 1/1.5. */
PWEFFECT_API float PWEFFECT_CALL mcafunc3(int value)
{
    return multiplier(value, 0.01);
}

/* Contrast: 50 gives 2.0, -50 gives 0.5. */
PWEFFECT_API float PWEFFECT_CALL mcafunc4(int value)
{
    return multiplier(value, 0.02);
}

/* Density: a multiplier from -25 up, below it the non-positive offset 2.55 * (value + 25). */
PWEFFECT_API float PWEFFECT_CALL mcafunc5(int value)
{
    if (value >= -25)
        return multiplier(value, 0.02);
    return (float)(2.55 * (value + 25.0));
}

/* (d^2 - 0.25) / (2d) for a channel's offset d from 0.5; 0 where d is 0 or under 0.002. */
static double balance(double channel)
{
    double d = channel - 0.5;
    if (fabs(d) < 0.002)
        return 0.0;
    return (d * d - 0.25) / (2.0 * d);
}

/*
 * Tint balance terms for the offset (x, y): R, G and B are placed around 0.5 on a six-sector hue
 * ring by the offset's angle and magnitude, and data receives the balance term of each.
 */
PWEFFECT_API void PWEFFECT_CALL mcafunc6(int x, int y, double *data)
{
    double a = 0.1 * x / 255;
    double b = 0.1 * y / 255;
    double m = sqrt(a * a + b * b);
    double theta = atan2(b, a) * 360.0 / (2.0 * PWEFFECT_PI);
    double R = 0.5, G = 0.5, B = 0.5;

    if (theta < 0.0)
        theta += 360.0;

    if (theta < 60.0)
    {
        R = 0.5 + m - 2.0 * m * theta / 60.0; G = 0.5 + m; B = 0.5 - m;
    }
    else if (theta < 120.0)
    {
        R = 0.5 - m; G = 0.5 + m; B = 0.5 - m + 2.0 * m * (theta - 60.0) / 60.0;
    }
    else if (theta < 180.0)
    {
        R = 0.5 - m; G = 0.5 + m - 2.0 * m * (theta - 120.0) / 60.0; B = 0.5 + m;
    }
    else if (theta < 240.0)
    {
        R = 0.5 - m + 2.0 * m * (theta - 180.0) / 60.0; G = 0.5 - m; B = 0.5 + m;
    }
    else if (theta < 300.0)
    {
        R = 0.5 + m; G = 0.5 - m; B = 0.5 + m - 2.0 * m * (theta - 240.0) / 60.0;
    }
    else if (theta < 360.0)
    {
        R = 0.5 + m; G = 0.5 - m + 2.0 * m * (theta - 300.0) / 60.0; B = 0.5 - m;
    }

    data[0] = balance(R);
    data[1] = balance(G);
    data[2] = balance(B);
}
