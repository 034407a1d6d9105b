using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rain : MonoBehaviour {
    // Assign
    public Light light;
    public Color rainLightColor;
    public ParticleSystem[] particles;


    public enum Direction {
        North,
        South,
        East,
        West,
        NorthWest,
        NorthEast,
        SouthWest,
        SouthEast
    }

    /// <summary>
    /// Static, so every Rain instance shares one current direction.
    /// </summary>
    public static Direction currentDirection;
    private Color defaultLightColor;
    private Coroutine turning;
    private Coroutine colorChange;
    private bool needDefaultLight = true;

    public void SetParticles(bool playing) {
        if (playing) {
            foreach (ParticleSystem p in particles) {
                p.Play();
            }
        } else {
            foreach (ParticleSystem p in particles) {
                p.Stop();
            }
        }
    }

    /// <summary>
    /// A new direction stops any rotation still running, so only one RotateTo coroutine is active
    /// at a time.
    /// </summary>
    public void SetDirection(Direction direction) {
        if (direction != currentDirection) {
            if (turning != null) {
                StopCoroutine(turning);
            }
            turning = StartCoroutine(RotateTo(direction));
        }

    }

    IEnumerator RotateTo(Direction d) {
        yield return null;
    }
    
    IEnumerator ChangeColor(Color c) {
        yield return null;
        
    }
}
