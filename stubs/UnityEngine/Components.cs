// Stand-in for Unity's built-in components: renderers, Camera, Light, ParticleSystem, Animator (records its
// state; a state's normalizedTime reaches 1 one second after it starts), AudioSource (records what it plays;
// nothing sounds), colliders and Physics (trigger enter/exit from overlapping world boxes; Raycast).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's renderers, camera, light, particle, animation, audio and physics
    /// components, with no rendering, sound or simulation. Camera builds its projection from its
    /// fields and maps points between world, viewport and screen through those matrices. Animator
    /// keeps, per layer, the state name and the Time.time it started, and Play schedules the clip's
    /// events through EngineHost.WhenDone. Physics gathers the active, enabled colliders from
    /// EngineHost.AllGameObjects and tests them as boxes. Step compares this step's overlapping
    /// pairs with the contacts set it is handed and sends enter and exit messages.
    /// </summary>
    public class Renderer : Component
    {
        Material[] mats = { new Material() };
        public bool enabled { get; set; } = true;
        public Material material { get => mats.Length > 0 ? mats[0] : null; set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
        public Material sharedMaterial { get => material; set => material = value; }
        public Material[] materials { get => mats; set => mats = value ?? new Material[0]; }
        public Material[] sharedMaterials { get => mats; set => materials = value; }
        /// <summary>
        /// A box at the object's position sized by its scale, not the mesh's extent as in Unity.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        /// <summary>
        /// True whenever the renderer is enabled and active, while Unity's isVisible means some
        /// camera actually renders it.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool receiveShadows { get; set; }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } public Transform rootBone { get; set; } public Transform[] bones { get; set; } = new Transform[0]; }
    public class SpriteRenderer : Renderer { public Sprite sprite { get; set; } public Color color { get; set; } = Color.white; public bool flipX { get; set; } public bool flipY { get; set; } public Vector2 size { get; set; } }
    public class LineRenderer : Renderer { public int positionCount { get; set; } public void SetPosition(int i, Vector3 p) { } public float startWidth { get; set; } public float endWidth { get; set; } }
    public class MeshFilter : Component { public Mesh mesh { get; set; } = new Mesh(); public Mesh sharedMesh { get => mesh; set => mesh = value; } }
    public class Cloth : Component { public bool enabled { get; set; } = true; public void ClearTransformMotion() { } }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();
        public Camera() { cameras.Add(this); }
        /// <summary>
        /// Falls back to the first active, enabled camera when none is tagged MainCamera; Unity
        /// returns null then.
        /// </summary>
        public static Camera main => cameras.FirstOrDefault(c => c && c.isActiveAndEnabled && c.CompareTag("MainCamera")) ?? cameras.FirstOrDefault(c => c && c.isActiveAndEnabled);
        public static Camera current => main;
        public static Camera[] allCameras => cameras.Where(c => c && c.isActiveAndEnabled).ToArray();
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect { get => (float)Screen.width / Screen.height; set { } }
        Matrix4x4? projection;
        public Matrix4x4 projectionMatrix
        {
            get => projection ?? (orthographic ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane) : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane));
            set => projection = value;
        }
        public void ResetProjectionMatrix() => projection = null;
        public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix;
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var v = worldToCameraMatrix.MultiplyPoint(p);
            var c = projectionMatrix * new Vector4(v.x, v.y, v.z, 1);
            float w = c.w == 0 ? 1 : c.w;
            return new Vector3((c.x / w + 1) / 2, (c.y / w + 1) / 2, -v.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var inv = (projectionMatrix * worldToCameraMatrix).inverse;
            float ndcZ;
            if (orthographic) ndcZ = -1 + 2 * (v.z - nearClipPlane) / (farClipPlane - nearClipPlane);
            else { var c = projectionMatrix * new Vector4(0, 0, -v.z, 1); ndcZ = c.z / c.w; }
            return inv.MultiplyPoint(new Vector3(v.x * 2 - 1, v.y * 2 - 1, ndcZ));
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z));
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z);
        public Ray ViewportPointToRay(Vector3 v)
        {
            var near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            var far = ViewportToWorldPoint(new Vector3(v.x, v.y, farClipPlane));
            return new Ray(near, far - near);
        }
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
        public void Render() { }
    }

    public enum LightType { Spot, Directional, Point, Area }
    public class Light : Behaviour { public Color color { get; set; } = Color.white; public float intensity { get; set; } = 1; public LightType type { get; set; } = LightType.Directional; public float range { get; set; } = 10; }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public bool isEmitting => isPlaying;
        public bool isPaused { get; private set; }
        /// <summary>
        /// Makes a fresh MainModule on each access, and its settable properties are stored only in
        /// that copy, so values set through it are lost; Unity's module writes through to the
        /// particle system.
        /// </summary>
        public MainModule main => new MainModule(this);
        public void Play() => Play(true);
        public void Play(bool withChildren) { isPlaying = true; isPaused = false; }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { isPlaying = false; }
        public void Pause() { isPaused = true; isPlaying = false; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
        public void Emit(int count) { }
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public bool loop { get; set; }
            public float duration => 1f;
            public MinMaxGradient startColor { get; set; }
            public float simulationSpeed { get; set; }
        }
        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public MinMaxGradient(Color c) { color = c; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime { get; internal set; }
        public float length => 1f;
        public int shortNameHash => Animator.StringToHash(stateName ?? "");
        public int fullPathHash => shortNameHash;
        public bool IsName(string name) => stateName == name || (stateName != null && stateName.EndsWith("." + name));
        public bool IsTag(string tag) => false;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, (string state, float start)> layers = new Dictionary<int, (string, float)>();
        /// <summary>Every parameter the game set, by name (bools, ints, floats, triggers as true).</summary>
        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public bool isInitialized => true;
        public AnimatorUpdateMode updateMode { get; set; }
        public static int StringToHash(string name) { unchecked { int h = 17; foreach (var c in name) h = h * 31 + c; return h; } }
        public void Play(string stateName) => Play(stateName, 0, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            int l = layer < 0 ? 0 : layer;
            var entry = (stateName, Time.time - normalizedTime);
            layers[l] = entry;
            // The state's clip, played to its end, calls its animation events on the animator's object.
            var clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == stateName);
            if (clip == null || clip.events.Length == 0) return;
            bool playing() => !destroyed && layers.TryGetValue(l, out var now) && now == entry;
            EngineHost.WhenDone(() => !playing() || GetCurrentAnimatorStateInfo(l).normalizedTime >= 1,
                () => { if (playing()) foreach (var e in clip.events) gameObject.SendMessage(e.functionName); });
        }
        /// <summary>
        /// Playing by hash is ignored here, while Unity plays the state with that hash.
        /// </summary>
        public void Play(int hash) { }
        /// <summary>
        /// Switches at once with no blend over duration, where Unity fades between the states.
        /// </summary>
        public void CrossFade(string stateName, float duration) => Play(stateName);
        public void CrossFade(string stateName, float duration, int layer) => Play(stateName, layer);
        public void CrossFadeInFixedTime(string stateName, float duration) => Play(stateName);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            if (!layers.TryGetValue(layer, out var s)) return new AnimatorStateInfo { stateName = "", normalizedTime = 1f };
            // normalizedTime is the seconds since Play times speed, so it reaches 1 after 1/speed
            // seconds whatever the clip's length. With speed 0.5, a state played at time 10 reads
            // 1 at time 12. Unity scales by the state's own length.
            return new AnimatorStateInfo { stateName = s.state, normalizedTime = (Time.time - s.start) * Math.Max(speed, 0.0001f) };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) => new AnimatorStateInfo { stateName = "" };
        public bool IsInTransition(int layer) => false;
        public void SetBool(string name, bool v) => Parameters[name] = v;
        public bool GetBool(string name) => Parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int v) => Parameters[name] = v;
        public int GetInteger(string name) => Parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float v) => Parameters[name] = v;
        public float GetFloat(string name) => Parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetTrigger(string name)
        {
            Parameters[name] = true;
            // A transition of the controller takes the trigger and plays its state.
            if (runtimeAnimatorController != null && runtimeAnimatorController.TriggerStates.TryGetValue(name, out var state)) { Parameters.Remove(name); Play(state); }
        }
        public void ResetTrigger(string name) => Parameters.Remove(name);
        public void Rebind() { layers.Clear(); }
        public void Update(float deltaTime) { }
        public void SetLayerWeight(int layer, float w) { }
        public int layerCount => 1;
    }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public AnimationClip clip { get; set; }
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string name) { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Ignores the name and reports the component's single flag.
        /// </summary>
        public bool IsPlaying(string name) => isPlaying;
    }

    public class AudioSource : Behaviour
    {
        float startedAt = -1;
        /// <summary>Every clip this source was asked to play, in order.</summary>
        public readonly List<AudioClip> Played = new List<AudioClip>();
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public float spatialBlend { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying => startedAt >= 0 && (loop || clip == null || Time.time - startedAt < Math.Max(clip.length, 0.01f));
        public void Play() { Played.Add(clip); startedAt = Time.time; }
        /// <summary>
        /// Ignores the delay and starts the clip now, where Unity waits before starting.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayOneShot(AudioClip c) => Played.Add(c);
        public void PlayOneShot(AudioClip c, float volumeScale) => Played.Add(c);
        public void Stop() => startedAt = -1;
        public void Pause() => startedAt = -1;
        public void UnPause() => startedAt = Time.time;
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }
    public class AudioListener : Behaviour { public static float volume { get; set; } = 1f; public static bool pause { get; set; } }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();
        /// <summary>The collider's box in world space (axis-aligned).</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Abs(transform.lossyScale));
        protected static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            // Uses the collider's box, so spheres and capsules are hit as boxes, where Unity tests
            // the real shape. Triggers are hit too, with no check of queriesHitTriggers.
            if (!bounds.IntersectRay(ray, out var d) || d > maxDistance) return false;
            hit = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) };
            return true;
        }
        public Vector3 ClosestPoint(Vector3 p) { var b = bounds; return Vector3.Min(Vector3.Max(p, b.min), b.max); }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(size, transform.lossyScale)));
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Abs(transform.lossyScale) * radius * 2);
    }
    /// <summary>
    /// Has no bounds override, so its box is just the scale, ignoring radius and height.
    /// </summary>
    public class CapsuleCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; public float height { get; set; } = 2f; }
    public class MeshCollider : Collider { public Mesh sharedMesh { get; set; } public bool convex { get; set; } }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public bool detectCollisions { get; set; } = true;
        /// <summary>
        /// Forces are dropped, where Unity applies them to the body.
        /// </summary>
        public void AddForce(Vector3 f) { }
        public void AddForce(Vector3 f, ForceMode mode) { }
        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion r) => transform.rotation = r;
        public void Sleep() { }
        public void WakeUp() { }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
        public Vector3 relativeVelocity => Vector3.zero;
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (m, i) => m | 1 << i);
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public static bool queriesHitTriggers { get; set; } = true;

        static IEnumerable<Collider> Live() => EngineHost.AllGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Live())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out var h, maxDistance)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Raycast(ray, out hit, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            var all = RaycastAll(ray, maxDistance, layerMask);
            hit = all.FirstOrDefault();
            return all.Length > 0;
        }
        /// <summary>
        /// The trigger-query option is ignored.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction q) => Raycast(ray, out hit, maxDistance, layerMask);
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
        public static Collider[] OverlapSphere(Vector3 p, float r) => Live().Where(c => (c.ClosestPoint(p) - p).sqrMagnitude <= r * r).ToArray();

        /// <summary>One fixed step: colliders whose world boxes start or stop overlapping, where one is a
        /// trigger, get OnTriggerEnter/Exit (both sides); two solid ones get OnCollisionEnter/Exit.</summary>
        internal static void Step(HashSet<(Collider, Collider)> contacts)
        {
            var cols = Live().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    var a = cols[i]; var b = cols[j];
                    if (a.gameObject == b.gameObject) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            foreach (var p in now.Where(p => !contacts.Contains(p)).ToArray()) { contacts.Add(p); Notify(p, true); }
            foreach (var p in contacts.Where(p => !now.Contains(p)).ToArray()) { contacts.Remove(p); if (p.Item1 && p.Item2) Notify(p, false); }
        }
        static void Notify((Collider a, Collider b) p, bool enter)
        {
            bool trigger = p.a.isTrigger || p.b.isTrigger;
            string msg = trigger ? (enter ? "OnTriggerEnter" : "OnTriggerExit") : (enter ? "OnCollisionEnter" : "OnCollisionExit");
            Send(p.a, p.b, msg, trigger);
            Send(p.b, p.a, msg, trigger);
        }
        static void Send(Collider self, Collider other, string msg, bool trigger)
        {
            if (!self) return;
            foreach (var mb in self.gameObject.GetComponents<MonoBehaviour>())
                if (mb && mb.enabled && Messages.Find(mb.GetType(), msg, 1) != null)
                    Messages.Call(mb, msg, trigger ? (object)other : new Collision { collider = other });
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
        /// <summary>
        /// Returns one new group named after the search text, whether or not such a group exists;
        /// Unity returns the mixer's matching groups.
        /// </summary>
        public AudioMixerGroup[] FindMatchingGroups(string path) => new[] { new AudioMixerGroup { name = path } };
    }
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine
{
    /// <summary>Scene lighting settings: kept, nothing is lit.</summary>
    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Color ambientLight { get; set; }
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f);
        public static float ambientIntensity { get; set; } = 1f;
        public static Color fogColor { get; set; }
        public static bool fog { get; set; }
    }
    public static class DynamicGI { public static void UpdateEnvironment() { } }
    public static class ColorUtility
    {
        /// <summary>Parses #RGB, #RGBA, #RRGGBB, #RRGGBBAA and the basic colour names.</summary>
        public static bool TryParseHtmlString(string s, out Color color)
        {
            color = Color.black;
            if (string.IsNullOrEmpty(s)) return false;
            var named = typeof(Color).GetProperty(s.ToLowerInvariant(), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            if (s[0] != '#') { if (named == null) return false; color = (Color)named.GetValue(null); return true; }
            var h = s.Substring(1);
            if (h.Length == 3 || h.Length == 4) h = string.Concat(h.Select(c => new string(c, 2)));
            if ((h.Length != 6 && h.Length != 8) || !uint.TryParse(h, System.Globalization.NumberStyles.HexNumber, null, out var v)) return false;
            if (h.Length == 6) v = v << 8 | 0xFF;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
        public static string ToHtmlStringRGB(Color c) { Color32 k = c; return $"{k.r:X2}{k.g:X2}{k.b:X2}"; }
        public static string ToHtmlStringRGBA(Color c) { Color32 k = c; return $"{k.r:X2}{k.g:X2}{k.b:X2}{k.a:X2}"; }
    }
}
