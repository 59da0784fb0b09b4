/*
 * Empty property attribute that acts only as a marker on serialized fields; it holds no data.
 */
using UnityEngine;

public class MissionIDAttribute : PropertyAttribute
{

}
