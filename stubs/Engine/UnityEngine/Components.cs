// Stand-in for the Unity engine's built-in components that the scripts touch: Camera, Canvas,
// Animator, AudioSource, ParticleSystem, SpriteRenderer, and WWW, which makes real HTTP requests
// through System.Net.Http. Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Camera.main here returns the first Camera on any active object and does not check for a
        /// tag, whereas Unity returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

        /// <summary>Screen is 0..1 in both axes across a world of Screen.width by Screen.height units centred on the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 p) { return transform.position + new Vector3((p.x - 0.5f) * Screen.width, (p.y - 0.5f) * Screen.height, p.z); }
        public Vector3 WorldToViewportPoint(Vector3 p) { var d = p - transform.position; return new Vector3(d.x / Screen.width + 0.5f, d.y / Screen.height + 0.5f, d.z); }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public string CurrentState { get; private set; }
        public void Play(string stateName, int layer) { CurrentState = stateName; }
        public void Play(string stateName) { CurrentState = stateName; }
        public void Play(int stateNameHash, int layer) { CurrentState = stateNameHash.ToString(); }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public void SetTrigger(string name) { CurrentState = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true after Play until Stop is called, whereas in Unity it also turns
        /// false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Play and Stop do nothing here, unlike Unity, where they start and stop emission.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>A form of fields, sent as application/x-www-form-urlencoded.</summary>
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    /// <summary>An HTTP GET, or a POST of a form, done on a background task; a coroutine that yields it resumes when it is done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        readonly System.Threading.Tasks.Task task;
        byte[] body;
        string failure;
        volatile bool finished;

        public readonly string url;

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            System.Threading.Interlocked.Increment(ref Engine.pendingRequests);
            task = System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage res = form == null
                        ? await client.GetAsync(url)
                        : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    body = await res.Content.ReadAsByteArrayAsync();
                    if (!res.IsSuccessStatusCode) failure = (int)res.StatusCode + " " + res.ReasonPhrase;
                }
                catch (Exception e) { failure = e.InnerException != null ? e.InnerException.Message : e.Message; }
                finally
                {
                    finished = true;
                    System.Threading.Interlocked.Decrement(ref Engine.pendingRequests);
                }
            });
        }

        public bool isDone { get { return finished; } }
        public override bool keepWaiting { get { return !finished; } }
        public string error { get { return finished ? failure : null; } }
        public string text { get { return finished && body != null ? System.Text.Encoding.UTF8.GetString(body) : ""; } }
        public byte[] bytes { get { return finished ? body : null; } }
        /// <summary>
        /// This gives a blank texture named after the url instead of decoding the downloaded bytes
        /// as Unity does.
        /// </summary>
        public Texture2D texture { get { return new Texture2D { name = url }; } }

        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

        public void Dispose() { }
    }
}
