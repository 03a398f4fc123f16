// Stand-in for Unity's plain components and assets: nothing is drawn or heard; each keeps the state
// the scripts set (what plays, what shows) so that a run can read it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public bool mute;
        public bool isPlaying { get; private set; }
        /// <summary>The clips PlayOneShot played, oldest first.</summary>
        public List<AudioClip> oneShots = new List<AudioClip>();

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
    }

    public class Animator : Behaviour
    {
        /// <summary>The triggers set, oldest first.</summary>
        public List<string> triggers = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class ParticleSystem : Component
    {
        public float startSpeed = 5;
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new Material();
        [System.NonSerialized] Material own;
        /// <summary>The renderer's own copy of its material, made on first use; sharedMaterial is then that copy.</summary>
        public Material material { get { if (own != sharedMaterial) own = sharedMaterial = new Material { color = sharedMaterial.color }; return own; } }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    [System.Serializable]
    public class RectOffset
    {
        public int top;
        public int bottom;
    }

    public enum FontStyle { }

    public class Font : Object
    {
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get {
                foreach (GameObject go in EngineLoop.SceneObjects())
                    if (go.CompareTag("MainCamera") && go.activeInHierarchy && go.GetComponent<Camera>() != null)
                        return go.GetComponent<Camera>();
                return null;
            }
        }

        /// <summary>An orthographic view of orthographicSize half-height at the screen's aspect.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            float h = orthographicSize * 2, w = h * Screen.width / Screen.height;
            return transform.position + new Vector3((p.x - 0.5f) * w, (p.y - 0.5f) * h, p.z);
        }
    }
}
