/*
 * Keeps the player's preferences: the selected avatar (SurferPirateBoy by default) and costume
 * (1, the default costume), sound effects and music switches, touch-zone handedness, swipe
 * controls and the last Facebook token. A component of the Bootstrap scene: its Awake makes it the
 * Instance, loads the "UserPreferences" player settings file and sets the audio toolkit's sound and
 * music volumes from it, so the preferences are there when GameManager.Start picks the avatar;
 * asked for before any scene holds one, Instance makes its own kept object. The whole file is
 * written again on every change, one "Key=Value" line per preference.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UserPreferencesManager : MonoBehaviour
{
    private const string FILE_NAME = "UserPreferences";

    private string _selectedAvatar = "SurferPirateBoy";
    private int _selectedCostume = 1;
    private bool _sfxEnabled = true;
    private bool _musicEnabled = true;
    private AvatarController.TouchZoneHandedness _touchZoneHandedness = AvatarController.TouchZoneHandedness.RightHanded;
    private bool _usingSwipeControls = false;
    private string _facebookToken = string.Empty;

    private static UserPreferencesManager _instance;

    public static UserPreferencesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject holder = new GameObject("UserPreferences");
                DontDestroyOnLoad(holder);
                holder.AddComponent<UserPreferencesManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
        Load();
        // Every sound, also those played straight through AudioController, follows the saved switches.
        SellariaAudioManager.Instance.SetupSfxtEnabledState();
        SellariaAudioManager.Instance.SetupMusicEnabledState();
    }

    /// <summary>Reference name of the avatar the player plays with.</summary>
    public string SelectedAvatar
    {
        get { return _selectedAvatar; }
        set { _selectedAvatar = value; Save(); }
    }

    /// <summary>1-based costume index of the selected avatar.</summary>
    public int SelectedCostume
    {
        get { return _selectedCostume; }
        set { _selectedCostume = value; Save(); }
    }

    public bool SFXEnabled
    {
        get { return _sfxEnabled; }
        set { _sfxEnabled = value; Save(); }
    }

    public bool MusicEnabled
    {
        get { return _musicEnabled; }
        set { _musicEnabled = value; Save(); }
    }

    public AvatarController.TouchZoneHandedness TouchZoneHandedness
    {
        get { return _touchZoneHandedness; }
        set { _touchZoneHandedness = value; Save(); }
    }

    public bool UsingSwipeControls
    {
        get { return _usingSwipeControls; }
        set { _usingSwipeControls = value; Save(); }
    }

    /// <summary>The last Facebook access token, kept for when the sign-in has none.</summary>
    public string FacebookToken
    {
        get { return _facebookToken; }
        set { _facebookToken = value ?? string.Empty; Save(); }
    }

    private void Load()
    {
        List<string> lines = FileHandler.Instance.ReadFrom(FILE_NAME, FileHandler.DirectoryType.ePlayerSettings);
        if (lines == null)
        {
            return;
        }

        foreach (string line in lines)
        {
            int separator = line.IndexOf('=');
            if (separator <= 0)
            {
                continue;
            }

            string value = line.Substring(separator + 1);
            int number;
            switch (line.Substring(0, separator))
            {
                case "SelectedAvatar": _selectedAvatar = value; break;
                case "SelectedCostume": if (int.TryParse(value, out number)) _selectedCostume = number; break;
                case "SFXEnabled": _sfxEnabled = value == "1"; break;
                case "MusicEnabled": _musicEnabled = value == "1"; break;
                case "TouchZoneHandedness":
                    AvatarController.TouchZoneHandedness handedness;
                    if (Enum.TryParse(value, out handedness)) _touchZoneHandedness = handedness;
                    break;
                case "UsingSwipeControls": _usingSwipeControls = value == "1"; break;
                case "FacebookToken": _facebookToken = value; break;
            }
        }
    }

    private void Save()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("SelectedAvatar=").Append(_selectedAvatar).Append('\n');
        builder.Append("SelectedCostume=").Append(_selectedCostume).Append('\n');
        builder.Append("SFXEnabled=").Append(_sfxEnabled ? 1 : 0).Append('\n');
        builder.Append("MusicEnabled=").Append(_musicEnabled ? 1 : 0).Append('\n');
        builder.Append("TouchZoneHandedness=").Append(_touchZoneHandedness).Append('\n');
        builder.Append("UsingSwipeControls=").Append(_usingSwipeControls ? 1 : 0).Append('\n');
        builder.Append("FacebookToken=").Append(_facebookToken).Append('\n');
        FileHandler.Instance.SaveTo(FILE_NAME, builder.ToString(), FileHandler.DirectoryType.ePlayerSettings, true);
    }
}
