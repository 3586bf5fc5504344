/*
 * Stands in for the Unity engine's LayerMask: a bit mask of layers, and the project's layer names.
 * Layers 0-7 are the engine's built-in ones; 8 and up are the ones the game's code names.
 */
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] _names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Avatar", "Environment", "GameBackground", "Overlay", "TutorialGUI",
        };

        private int _mask;

        public int value { get { return _mask; } set { _mask = value; } }

        /// <summary>The layer's index, or -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(_names, layerName);
        }

        public static implicit operator LayerMask(int mask) { return new LayerMask { _mask = mask }; }
    }
}
