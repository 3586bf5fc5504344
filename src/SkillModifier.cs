/*
 * A serializable pairing of a skill name, defaulting to Agility, with a percentage to add.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillModifier {
    public float PercentageToAdd;
    public SkillSet.SkillNames SkillName = SkillSet.SkillNames.Agility;
}
