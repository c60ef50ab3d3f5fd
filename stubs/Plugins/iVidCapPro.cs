// Stand-in for the video capture plug-in's components (iVidCapPro, iVidCapProAudio); written from the project's calls (types only).
using UnityEngine;

public class iVidCapPro : MonoBehaviour { }
public class iVidCapProAudio : MonoBehaviour { }
