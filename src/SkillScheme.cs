/*
 * A ScriptableObject asset that lists, for each owner name, the order in which skills are levelled
 * and a set of predetermined skills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillScheme : ScriptableObject {

    [Serializable]
    public class Scheme {
        public SkillSet.SkillNames[] LevelOrder;
        public SkillSet.SkillNames[] PreDeterminedSkills;
    }

    [Serializable]
    public class AvatarSkillScheme {
        public string Owner;
        public SkillScheme.Scheme Scheme;

        /// <summary>
        /// Starts with a new Scheme whose arrays stay null until they are assigned.
        /// </summary>
        public AvatarSkillScheme(string owner) {
            this.Owner = owner;
            this.Scheme = new Scheme();
        }
    }

    [SerializeField]
    public List<AvatarSkillScheme> AvatarSkillSchemes;
}
