// Stand-in for the Unity engine: sound, animation, particles, 2D colliders and UI text. Sound goes to
// the console; the others keep their last state for the host to show.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public void Play() => Write(clip, loop ? "loop " : "");
        public void PlayOneShot(AudioClip clip) => Write(clip, "");

        static void Write(AudioClip clip, string how) => Console.WriteLine(clip == null ? "Warning: no audio clip to play" : "Sound: " + how + clip.name);
    }

    public class Animator : Behaviour
    {
        public string trigger;
        public void SetTrigger(string name) => trigger = name;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    /// <summary>A box of size around the position plus offset, both scaled by localScale and turned by the rotation.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1), offset;

        Vector3[] Corners()
        {
            Vector3 scale = transform.localScale;
            Vector3 center = transform.position + transform.rotation * new Vector3(offset.x * scale.x, offset.y * scale.y, 0);
            Vector3 x = transform.right * (size.x * scale.x / 2), y = transform.up * (size.y * scale.y / 2);
            return new[] { center - x - y, center + x - y, center + x + y, center - x + y };
        }

        /// <summary>Separating axis test on the edges of both boxes, in the xy plane.</summary>
        internal bool Overlaps(Collider2D other)
        {
            Vector3[] a = Corners(), b = other.Corners();
            foreach (Vector3[] box in new[] { a, b })
                for (int i = 0; i < 2; i++)
                {
                    Vector3 edge = box[i + 1] - box[i];
                    Func<Vector3, float> along = v => v.x * -edge.y + v.y * edge.x;
                    if (a.Max(along) < b.Min(along) || b.Max(along) < a.Min(along)) return false;
                }
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}
