// Stand-in for Unity engine components and assets without simulation (UnityEngine.Animator, AudioSource, AudioClip,
// AudioListener, NavMeshAgent, Texture, Texture2D, Font, UnityEngine.UI.Text/Image).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { bools[name] = value; }

        public bool GetBool(string name)
        {
            bool v;
            return bools.TryGetValue(name, out v) && v;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { m_Name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool playing;
        float started;

        public bool isPlaying { get { return playing && enabled; } }

        /// <summary>Seconds since Play (Play starts the clip again from its beginning).</summary>
        public float time { get { return isPlaying ? Time.time - started : 0f; } }

        /// <summary>
        /// Unity's AudioSource.time is the playhead position inside the clip and wraps when
        /// looping. The time here counts seconds from this call and ignores the clip's length and
        /// loop.
        /// </summary>
        public void Play() { playing = clip != null; started = Time.time; }
        /// <summary>
        /// This plays nothing, while Unity plays the given clip once on this source.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    // Unity 5 style agent: moves straight toward the destination over the ground plane, no navmesh.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        Vector3 m_Destination;
        bool m_HasPath, m_Stopped;
        Vector3 m_Velocity;

        public bool hasPath { get { return m_HasPath; } }
        public Vector3 velocity { get { return m_Velocity; } }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public void Stop()
        {
            m_Stopped = true;
            m_Velocity = Vector3.zero;
        }

        internal void Tick(float dt)
        {
            m_Velocity = Vector3.zero;
            if (m_Stopped || !m_HasPath) return;
            Vector3 pos = transform.position;
            Vector3 d = m_Destination - pos;
            d.y = 0;
            float dist = d.magnitude;
            if (dist <= Mathf.Max(stoppingDistance, 0.01f))
            {
                m_HasPath = false;
                return;
            }
            if (speed <= 0) return;
            Vector3 dir = d / dist;
            m_Velocity = dir * speed;
            transform.position = pos + dir * Math.Min(speed * dt, dist - stoppingDistance);
            transform.rotation = Quaternion.LookRotation(dir);
        }
    }

    public class Texture : Object
    {
        [SerializeField] int m_Width, m_Height;

        public Texture(int width, int height) { m_Width = width; m_Height = height; }

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : base(width, height) { }
    }

    public class Font : Object { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}
