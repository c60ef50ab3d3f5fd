// Stand-in for the soft mask UI plug-in's component (RandomchaosLtd.SAUIM.SoftMaskScript); written from the project's calls (type only).
using UnityEngine;

namespace RandomchaosLtd.SAUIM
{
    public class SoftMaskScript : MonoBehaviour { }
}
