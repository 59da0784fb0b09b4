// Stand-in for the HighlightingSystem plug-in's HighlightableObject (global namespace): the outline effect, which
// nothing draws here; the game only keeps a reference to it.
using UnityEngine;

public class HighlightableObject : MonoBehaviour { }
