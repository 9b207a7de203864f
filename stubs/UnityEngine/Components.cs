// Stands in for UnityEngine's rendering, audio, particle and canvas components and settings: plain value holders.
using System.Collections.Generic;

namespace UnityEngine {
    public class Camera : Behaviour { public float orthographicSize = 5f; }

    public class Light : Behaviour { public float intensity = 1f; }

    public class AudioClip : Object { public AudioClip() { } }

    public class AudioSource : Behaviour {
        public float volume = 1f, pitch = 1f;
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop; in Unity it turns false once the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        /// <summary>Host-facing: the clip last played as a one-shot.</summary>
        public AudioClip lastOneShot;
        /// <summary>
        /// Only records the clip and ignores volumeScale; Unity plays the clip at the source volume
        /// times volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => lastOneShot = clip;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component {
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Material : Object {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material() { }
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class Sprite : Object { public Sprite() { } }

    public class Renderer : Component { public Material sharedMaterial; }
    public class MeshRenderer : Renderer { }
    public class LineRenderer : Renderer {
        public Vector3[] positions = new Vector3[2];
        /// <summary>
        /// Always two slots here; Unity sizes this list with positionCount.
        /// </summary>
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Canvas : Behaviour { public Camera worldCamera; }

    public class CanvasGroup : Behaviour {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public static class QualitySettings {
        static int level;
        public static readonly string[] names = { "Low", "High" };
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }

    public static class Shader { public static int globalMaximumLOD { get; set; } }

    public static class RectTransformUtility {
        /// <summary>The screen point relative to the rect's world position (an overlay canvas: camera ignored).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            localPoint = new Vector2(screenPoint.x - rect.position.x, screenPoint.y - rect.position.y);
            return true;
        }
    }
}
