// Stand-in for the Unity engine: the built-in components and services that the scripts use. Sprites
// and clips are named placeholders; audio is state only (clip, volume, playing), nothing is heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
    }

    public enum KeyCode
    {
        A,
        D,
        R
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return Activator.CreateInstance<T>();
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class Material
    {
        public Vector2 mainTextureOffset;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        Material ownMaterial;

        public Material material => ownMaterial ??= new Material();
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        /// <summary>What PlayOneShot played, kept for the start to report.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        /// <summary>
        /// volumeScale is ignored and nothing is heard; the clip is only added to played, whereas
        /// Unity plays it at that scale.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            played.Add(oneShot);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    /// <summary>A circle of the given radius around its object's position.</summary>
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
    }

    public static class Physics2D
    {
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            Engine.ignoredLayers[layer1, layer2] = ignore;
            Engine.ignoredLayers[layer2, layer1] = ignore;
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        public float startLifetime = 0.5f;

        public MainModule main => new MainModule { duration = duration, startLifetime = new MinMaxCurve { constantMax = startLifetime } };

        public struct MainModule
        {
            public float duration;
            public MinMaxCurve startLifetime;
        }

        public struct MinMaxCurve
        {
            public float constantMax;
        }
    }

    /// <summary>An orthographic camera; the view is 2 * orthographicSize high.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9f;

        /// <summary>
        /// Takes the first camera Engine.Active returns, with no check for the MainCamera tag that
        /// Unity uses to choose Camera.main.
        /// </summary>
        public static Camera main => Engine.Active<Camera>().FirstOrDefault();

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            // Camera rotation is ignored and position.z is returned unchanged, while Unity treats
            // it as a distance in front of the camera.
            return new Vector3(center.x + (position.x * 2 - 1) * orthographicSize * aspect, center.y + (position.y * 2 - 1) * orthographicSize, position.z);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.time;
        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keys.Contains(key);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    /// <summary>A display of a fixed resolution and the window on it.</summary>
    public static class Screen
    {
        /// <summary>
        /// Always 1920 by 1080 in this stub, unlike Unity, which reports the real display.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        public static bool quitRequested { get; internal set; }

        public static void Quit()
        {
            // Only sets quitRequested, whereas Unity ends the player.
            quitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
