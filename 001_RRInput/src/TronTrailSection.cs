/*
 * Pairs a trail point with its time; the second constructor sets both.
 */
using UnityEngine;

partial class TronTrailSection
{
    public float time;

    public TronTrailSection()
    {
    }

    public TronTrailSection(Vector3 p, float t)
    {
        point = p;
        time = t;
    }
}
