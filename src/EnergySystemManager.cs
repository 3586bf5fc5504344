/*
 * Runs the energy rules over the EnergySystemData values (the "EnergySystemData" resource when
 * present, else the asset's defaults): each character holds up to EnergyPerCharacter energy,
 * a course costs CostPerCourse, and finishing a course gives back energy by stars. While a
 * character is below full, EnergyTimeStamp keeps when its refill timer started, and every
 * RefillRateInSeconds adds RefillIncrements energy. The energy itself is kept by SkillSetManager,
 * which clamps it to 0..EnergyPerCharacter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnergySystemManager
{
    private EnergySystemData _data;
    private SkillSetManager _skillSetManager;
    private EnergyTimeStamp _timeStamp = new EnergyTimeStamp();

    public EnergySystemManager()
    {
        _data = Resources.Load("EnergySystemData", typeof(EnergySystemData)) as EnergySystemData;
        if (_data == null)
        {
            _data = ScriptableObject.CreateInstance<EnergySystemData>();
        }
    }

    public void SetSkillSetManager(SkillSetManager skillSetManager)
    {
        _skillSetManager = skillSetManager;
    }

    /// <summary>A character's full energy.</summary>
    public int GetInitialEnergy() { return _data.EnergyPerCharacter; }

    public int GetCostPerCourse() { return _data.CostPerCourse; }

    public int GetRefillRateInSeconds() { return _data.RefillRateInSeconds; }

    /// <summary>Energy given back for finishing a course with this star state (none without stars).</summary>
    public int GetRefillEnergyByStars(TimerComponent.CourseTimerState starState)
    {
        switch (starState)
        {
            case TimerComponent.CourseTimerState.ThreeStar: return _data.RefillByThreeStars;
            case TimerComponent.CourseTimerState.TwoStar: return _data.RefillByTwoStars;
            case TimerComponent.CourseTimerState.OneStar: return _data.RefillByOneStar;
            default: return 0;
        }
    }

    /// <summary>The avatar's energy, reading its save file the first time.</summary>
    public int GetEnergyOf(string avatarName)
    {
        return _skillSetManager.GetSkillsAttributes(avatarName).Energy;
    }

    /// <summary>The next whole course's worth of energy above the current energy (capped at full).</summary>
    public int GetNextCeillingFor(string avatarName)
    {
        int cost = Mathf.Max(1, GetCostPerCourse());
        return Mathf.Min(GetInitialEnergy(), (GetEnergyOf(avatarName) / cost + 1) * cost);
    }

    /// <summary>Time until the avatar's energy reaches ceiling by the timed refill (zero when it has it).</summary>
    public TimeSpan GetRemainingTimeUntilFor(string avatarName, int ceiling)
    {
        int missing = ceiling - GetEnergyOf(avatarName);
        if (missing <= 0)
        {
            return TimeSpan.Zero;
        }

        int increments = (missing + Mathf.Max(1, _data.RefillIncrements) - 1) / Mathf.Max(1, _data.RefillIncrements);
        int intervalSeconds = GetRefillRateInSeconds() / 60 * 60;
        int elapsed = _timeStamp.GetHowMuchTimeLeftInSecondsForNextIncrement(avatarName);
        return TimeSpan.FromSeconds(Mathf.Max(0, increments * intervalSeconds - elapsed));
    }

    /// <summary>Fills every available character's energy and stops their refill timers.</summary>
    public void RefillAllAvatar()
    {
        foreach (string avatarName in GetAvatarNames())
        {
            _skillSetManager.GetSkillsAttributes(avatarName);
            _skillSetManager.SetEnergyFor(avatarName, GetInitialEnergy());
            _timeStamp.ClearTimeStampFor(avatarName);
        }
    }

    /// <summary>
    /// Applies the timed refill: a character below full starts its timer, and each whole interval
    /// since the timer started adds RefillIncrements; after a refill the timer goes on from the last
    /// whole interval, so the time already run toward the next one counts, and it stops once the
    /// character is full.
    /// </summary>
    public void UpdateNow()
    {
        foreach (string avatarName in GetAvatarNames())
        {
            _skillSetManager.GetSkillsAttributes(avatarName);
            if (_skillSetManager.IsEnergyFull(avatarName))
            {
                if (_timeStamp.IsTimeStampExistsFor(avatarName))
                {
                    _timeStamp.ClearTimeStampFor(avatarName);
                }
            }
            else if (!_timeStamp.IsTimeStampExistsFor(avatarName))
            {
                _timeStamp.DoTimeStampFor(avatarName);
            }
            else if (_timeStamp.CheckToRefill(avatarName))
            {
                _skillSetManager.AdjustEnergyFor(avatarName, _timeStamp.GetHowMuchIncrementNeededFor(avatarName) * _data.RefillIncrements);
                if (_skillSetManager.IsEnergyFull(avatarName))
                {
                    _timeStamp.ClearTimeStampFor(avatarName);
                }
                else
                {
                    // The stamp (PlayerPrefs "<avatar>EnergyTimeStamp") goes back by the part of
                    // an interval already run, which counts toward the next step.
                    int intervalSeconds = GetRefillRateInSeconds() / 60 * 60;
                    int remainder = _timeStamp.GetHowMuchTimeLeftInSecondsForNextIncrement(avatarName) % intervalSeconds;
                    PlayerPrefs.SetString(avatarName + "EnergyTimeStamp", DateTime.Now.AddSeconds(-remainder).ToString());
                }
            }
        }
    }

    private static IEnumerable<string> GetAvatarNames()
    {
        List<CharacterData> characters = CharactersManager.Instance.GetAvailableCharacters();
        if (characters != null)
        {
            foreach (CharacterData character in characters)
            {
                yield return character.ReferenceName;
            }
        }
    }
}
