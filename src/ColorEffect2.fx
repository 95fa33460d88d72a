// ColorEffect2's pixel shader: ColorEffect's, with the raw brightness level in c2.
#define RAW_LEVEL
#include "ColorEffect.fx"
