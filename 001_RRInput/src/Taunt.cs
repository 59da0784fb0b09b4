/*
 * One serializable taunt entry: an audio clip, an optional animation and a weight from 0 to 100,
 * default 50, that taunt sets sum and sort by.
 */
using System;
using UnityEngine;

[Serializable]
public class Taunt
{
    public enum TauntAnimations
    {
        None = 0,
        Lookback = 1
    }
    
    [SerializeField] 
    private AudioClip clip;
    [SerializeField] 
    private TauntAnimations tauntAnimation;
    [SerializeField, Range(0, 100)] 
    private int relativeFrequency = 50;
        
    public AudioClip Clip { get { return clip; } }
    public int RelativeFrequency { get { return relativeFrequency; } }
    public TauntAnimations TauntAnimation { get { return tauntAnimation; } }
}
