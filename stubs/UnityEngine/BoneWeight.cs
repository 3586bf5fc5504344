/*
 * Stands in for the Unity engine's BoneWeight: up to two bone influences of one skinned vertex.
 */
using System;

namespace UnityEngine
{
    [Serializable]
    public struct BoneWeight
    {
        public int boneIndex0 { get; set; }
        public int boneIndex1 { get; set; }
        public float weight0 { get; set; }
        public float weight1 { get; set; }
    }
}
