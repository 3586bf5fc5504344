/*
 * Stands in for the Unity engine's Animator: no clips are played. It keeps the parameters set on
 * it (bools, floats and triggers, read back by name) and the state last asked for with
 * Play, which GetCurrentAnimatorStateInfo reports. There is one layer, "Base". GetBoneTransform
 * finds the descendant named after the bone.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> _params = new Dictionary<int, object>();
        private AnimatorStateInfo _state;

        /// <summary>The stand-in's single layer.</summary>
        public int layerCount { get { return 1; } }

        /// <summary>The CRC-32 of the name, as the engine hashes state and parameter names.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        private T Get<T>(int id) { return _params.TryGetValue(id, out var v) && v is T t ? t : default(T); }

        public void SetBool(string name, bool value) { _params[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { _params[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public void SetFloat(string name, float value) { _params[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { _params[id] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        /// <summary>Sets the trigger; it stays set (read with GetBool), as no transition consumes it.</summary>
        public void SetTrigger(string name) { _params[StringToHash(name)] = true; }
        public void SetTrigger(int id) { _params[id] = true; }

        /// <summary>Makes the state with that full-path hash the current one.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            _state = new AnimatorStateInfo(stateNameHash);
        }
        /// <summary>The state last played (a blank one before any Play).</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return _state; }

        /// <summary>The descendant named after the bone ("LeftUpperArm", or ending in it after a non-letter, as
        /// "Bip01 LeftUpperArm"), nearest first; null when there is none.</summary>
        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            if (transform == null) return null;
            string bone = humanBoneId.ToString();
            var queue = new Queue<Transform>();
            queue.Enqueue(transform);
            while (queue.Count > 0)
            {
                foreach (Transform c in queue.Dequeue())
                {
                    string n = c.name;
                    int cut = n.Length - bone.Length;
                    if (cut >= 0 && n.EndsWith(bone, StringComparison.OrdinalIgnoreCase) && (cut == 0 || !char.IsLetter(n[cut - 1]))) return c;
                    queue.Enqueue(c);
                }
            }
            return null;
        }
    }

    /// <summary>Stands in for the engine's AnimatorStateInfo: the current state of a layer.</summary>
    public struct AnimatorStateInfo
    {
        private readonly int _nameHash;

        internal AnimatorStateInfo(int nameHash) { _nameHash = nameHash; }

        /// <summary>Hash of the state's full name ("Base.Run").</summary>
        public int nameHash { get { return _nameHash; } }
        /// <summary>True when name (e.g. "Base.Run") is this state's full name.</summary>
        public bool IsName(string name) { return Animator.StringToHash(name) == _nameHash; }
    }

    /// <summary>Stands in for the engine's HumanBodyBones: the humanoid bones.</summary>
    public enum HumanBodyBones
    {
        Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Head,
        LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm
    }
}
