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
    /// <summary>
    /// Seconds that a turn or a light fade takes.
    /// </summary>
    public float changeTime = 1f;
    /// <summary>
    /// Compass headings in degrees, in the order of Direction.
    /// </summary>
    private static readonly float[] headings = { 0f, 180f, 90f, 270f, 315f, 45f, 225f, 135f };

    /// <summary>
    /// The light fades to rainLightColor while it rains, and back to the colour it had before the
    /// first rain; a new fade stops the one still running.
    /// </summary>
    public void SetParticles(bool playing) {
        if (needDefaultLight) {
            defaultLightColor = light.color;
            needDefaultLight = false;
        }
        if (colorChange != null) {
            StopCoroutine(colorChange);
        }
        if (playing) {
            foreach (ParticleSystem p in particles) {
                p.Play();
            }
            colorChange = StartCoroutine(ChangeColor(rainLightColor));
        } else {
            foreach (ParticleSystem p in particles) {
                p.Stop();
            }
            colorChange = StartCoroutine(ChangeColor(defaultLightColor));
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
        currentDirection = d;
        float from = transform.eulerAngles.y;
        for (float t = 0f; t < 1f; t += Time.deltaTime / changeTime) {
            transform.eulerAngles = new Vector3(0f, Mathf.LerpAngle(from, headings[(int)d], t), 0f);
            yield return null;
        }
        transform.eulerAngles = new Vector3(0f, headings[(int)d], 0f);
    }
    
    IEnumerator ChangeColor(Color c) {
        Color from = light.color;
        for (float t = 0f; t < 1f; t += Time.deltaTime / changeTime) {
            light.color = Color.Lerp(from, c, t);
            yield return null;
        }
        light.color = c;
    }
}
