/*
 * Stands in for the Unity engine's Material: a shader plus named properties (textures and the
 * main texture's offset) that are kept and read back. mainTexture is "_MainTex".
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, object> _props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }
        /// <summary>A copy of the source material: same shader, name and properties.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            _props = new Dictionary<string, object>(source._props);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        /// <summary>The main texture's offset (a UV scroll), kept.</summary>
        public Vector2 mainTextureOffset { get { return Get("_MainTex.offset", Vector2.zero); } set { Put("_MainTex.offset", value); } }

        /// <summary>Copy on write, so a copied material (Instantiate) never shares its properties.</summary>
        private void Put(string key, object value) { _props = new Dictionary<string, object>(_props) { [key] = value }; }
        private T Get<T>(string key, T fallback) { return _props.TryGetValue(key, out var v) && v is T t ? t : fallback; }

        public void SetTexture(string propertyName, Texture t) { Put(propertyName, t); }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }

        /// <summary>Copies every property of mat onto this material (the shader stays).</summary>
        public void CopyPropertiesFromMaterial(Material mat)
        {
            var props = new Dictionary<string, object>(_props);
            foreach (var kv in mat._props) props[kv.Key] = kv.Value;
            _props = props;
        }
    }
}
