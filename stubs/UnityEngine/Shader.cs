/*
 * Stands in for the Unity engine's Shader: a named shader. Find gives one shared instance per name.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _byName = new Dictionary<string, Shader>();

        /// <summary>The shader of that name (the same object for the same name), or null for an empty name.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (_byName)
            {
                if (!_byName.TryGetValue(name, out var s)) _byName[name] = s = new Shader { name = name };
                return s;
            }
        }
    }
}
