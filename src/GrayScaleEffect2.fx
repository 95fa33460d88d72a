// GrayScaleEffect2's pixel shader: GrayScaleEffect's, with the raw brightness level in c3.
#define RAW_LEVEL
#include "GrayScaleEffect.fx"
