/*
 * Maps an animation progress value to an adjusted progress value.
 */
namespace Dorladex.Controls {
  internal interface IMBInterpolator {
    float GetInterpolation(float progress);
  }
}
