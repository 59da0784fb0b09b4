// Stand-in for the Curvy splines plug-in (global names here): CurvySpline and SplinePathMeshBuilder. The scenes
// that hold them are not written, so there are no control points to refresh and no path mesh to build.
using UnityEngine;

public class CurvySpline : MonoBehaviour
{
	public void RefreshImmediately() { }
}

public class SplinePathMeshBuilder : MonoBehaviour
{
	// The game sends these two messages to rebuild the mesh along the path; nothing renders here.
	void OnEnable() { }
	void Start() { }
}
