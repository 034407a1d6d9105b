/*
 * Pairs an AudioSource with clips, and RequireComponent adds the source if it is missing.
 */
using UnityEngine;
[RequireComponent(typeof(AudioSource))]
public class RandomSound: MonoBehaviour
{
    public AudioSource source;
    public AudioClip[] clips;
}
