// Stand-in for Unity's assets and the components that show or play them: textures, sprites, audio, materials,
// renderers, colliders, legacy particles, the Animator, Canvas, asset bundles and WWW. Nothing is drawn or played;
// each keeps its state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Texture : Object { }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Texture
    {
        readonly int width, height;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Nothing is rendered here, so the frame read is blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        public byte[] EncodeToJPG()
        {
            using (var stream = new MemoryStream())
            {
                // The pixel buffer is fresh zeros, so the result is always a black JPG of the
                // constructed size; Unity encodes the texture's pixels.
                new ImageWriter().WriteJpg(new byte[width * height * 3], width, height, ColorComponents.RedGreenBlue, stream, 75);
                return stream.ToArray();
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored; Unity cuts the sprite from that rect around that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, name = texture.name }; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Nothing ends playback here, so isPlaying stays true; Unity clears it when a non-looping
        /// clip finishes.
        /// </summary>
        public void Play() { isPlaying = clip != null; }

        /// <summary>
        /// Unlike Unity, this overwrites clip with the one-shot clip.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot) { clip = oneShot; isPlaying = true; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader; Unity returns null for a shader it can't find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color> { { "_Color", Color.white } };
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        /// <summary>
        /// True only for colours set or the default _Color; Unity asks the material's shader.
        /// </summary>
        public bool HasProperty(string propertyName) { return colors.ContainsKey(propertyName); }
        public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out var c) ? c : Color.white; }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [NonSerialized] Material instance;

        /// <summary>Each renderer's own material, as Unity makes on first use.</summary>
        public Material material { get { return instance ?? (instance = new Material()); } }
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    /// <summary>The legacy particle emitter.</summary>
    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    /// <summary>Stands in for the block models' controllers: once "spelling" is set, layer 0's state is named after
    /// "stateInt": "n" after a step forward, "bn" after a step back, "0" at first.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] string state = "";

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            if (name == "spelling" && value && state == "") state = ints.TryGetValue("stateInt", out var n) ? n.ToString() : "0";
        }

        public void SetInteger(string name, int value)
        {
            int old = ints.TryGetValue(name, out var o) ? o : 0;
            ints[name] = value;
            if (name == "stateInt" && bools.TryGetValue("spelling", out var on) && on && value != old)
                state = (value < old ? "b" : "") + value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo("Base Layer." + state); }
    }

    public struct AnimatorStateInfo
    {
        readonly string fullName;
        internal AnimatorStateInfo(string fullName) { this.fullName = fullName; }
        public bool IsName(string name) { return name == fullName; }
    }

    public class Canvas : Behaviour { }

    /// <summary>A bundle is JSON: {"assets": {"Name": prefab or "AudioClip", "Texture" or "Sprite"}}.</summary>
    public class AssetBundle : Object
    {
        JsonDocument document;
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try { return new AssetBundle { document = JsonDocument.Parse(binary) }; }
            catch (JsonException) { return null; }
        }

        public Object LoadAsset(string name, Type type)
        {
            if (!loaded.TryGetValue(name, out var asset))
            {
                if (destroyed || !document.RootElement.GetProperty("assets").TryGetProperty(name, out var node)) return null;
                if (node.ValueKind == JsonValueKind.String)
                {
                    asset = node.GetString() == "AudioClip" ? new AudioClip() : node.GetString() == "Sprite" ? new Sprite() : (Object)new Texture();
                    asset.name = name;
                }
                else asset = Prefab.Build(node);
                loaded[name] = asset;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>Assets already loaded stay usable, as with Unload(false).</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Clear();
            destroyed = true;
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    /// <summary>Real HTTP, done when made; the http_proxy setting is honoured. A POST sends the form's fields.</summary>
    public class WWW
    {
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
        public bool isDone { get { return true; } }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            var proxy = Environment.GetEnvironmentVariable("http_proxy");
            var handler = new HttpClientHandler { UseProxy = proxy != null, Proxy = proxy == null ? null : new WebProxy(proxy) };
            using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) })
            {
                try
                {
                    var response = form == null ? client.GetAsync(url).Result : client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
                    bytes = response.Content.ReadAsByteArrayAsync().Result;
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e) { error = e.GetBaseException().Message; }
            }
        }

        /// <summary>
        /// Spaces become %20 here; Unity's EscapeURL writes them as +.
        /// </summary>
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }
}
