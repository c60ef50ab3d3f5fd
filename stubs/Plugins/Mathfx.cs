// Stand-in for the common easing helper (Mathfx); written from the project's calls.
using UnityEngine;

public static class Mathfx
{
    public static float Hermite(float start, float end, float value) => Mathf.Lerp(start, end, value * value * (3f - 2f * value));
}
