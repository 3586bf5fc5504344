/*
 * A ScriptableObject holding one Skill per SkillNames entry. Each Skill maps an integer level onto
 * a value between Min and Max in seven equal steps, rising from Min, or falling from Max when
 * Inversed is set.
 */
using System.Text;
using UnityEngine;


public class SkillSet : ScriptableObject {

	public enum SkillNames
	{
		BackwardSpeed,
		WalkingSpeed,
		RunningSpeed,
		Recovery,
		Agility,
		Stamina,
		Sliding,
		AirControl
	}

	public const uint NumberOfSlotsPerSkill = 7;
	
	[System.Serializable]
	public class Skill
	{
		#region Attributes
		public string Name;
		public int Level;
		public bool Inversed;
		public float Min;
		public float Max;
		#endregion

		public Skill(string name, int level, bool inversed, float min, float max)
		{
			Name = name;
			Level = level;
			Inversed = inversed;
			Min = min;
			Max = max;
		}

        /// <summary>
        /// Copies field by field, so editing the copy leaves the source Skill unchanged.
        /// </summary>
        public Skill(Skill skill)
        {
            Name = skill.Name;
			Level = skill.Level;
			Inversed = skill.Inversed;
			Min = skill.Min;
			Max = skill.Max;
        }

		/// <summary>
		/// The size of one level step; for example, Min 2 and Max 9 give (9 - 2) / 7 = 1.
		/// </summary>
		public float GetIncBySkill()
		{
			return (Max - Min) / NumberOfSlotsPerSkill;
		}

		/// <summary>
		/// With Min 2, Max 9 and Level 3 the result is 2 + 3 = 5, or 9 - 3 = 6 when Inversed.
		/// Levels above 7 or below 0 are clamped into the Min to Max range.
		/// </summary>
		public float GetCurrentSkillValue()
		{
			float currentSkillValue = 0.0f;

			if( Inversed )
			{
				currentSkillValue = Max - (Level * GetIncBySkill());
			}
			else
			{
				currentSkillValue = Min + (Level * GetIncBySkill());
			}

			return Mathf.Clamp(currentSkillValue, Min, Max);
		}

		public override string ToString()
		{
            StringBuilder sb = new StringBuilder();

            sb.Append("Name: " + Name +  "\n");
            sb.Append("Min : " + Min + "\n");
            sb.Append("Max : " + Max + "\n");
            sb.Append("Current value : " + GetCurrentSkillValue() + "\n");

            return sb.ToString();
		}
	}

	[SerializeField]
	public Skill BackwardSpeed;
	[SerializeField]
	public Skill WalkingSpeed;
	[SerializeField]
	public Skill RunningSpeed;
	[SerializeField]
	public Skill Recovery;
	[SerializeField]
	public Skill Agility;
	[SerializeField]
	public Skill Stamina;
	[SerializeField]
	public Skill Sliding;
	[SerializeField]
	public Skill AirControl;
}
