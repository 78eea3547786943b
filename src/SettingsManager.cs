/*
 * Keeps sound and vibration settings as "Enable"/"Disable" strings in PlayerPrefs. Each getter
 * loads its value lazily on first call, and the singleton persists across scene loads.
 */
using UnityEngine;

public class SettingsManager : MonoBehaviour
{
    public static SettingsManager Current;

    private string _soundSetting;

    private string _vibrationSettings;

    private void Awake()
    {
        // The first instance becomes Current; any later instance destroys its own GameObject.
        if (Current == null)
        {
            Current = this;
        }

        if (Current != this)
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);
    }

    public bool IsSoundsActive()
    {
        // A null field means the value is not loaded yet. GetString returns an empty string for a
        // missing key, and that case is stored as enabled.
        if (_soundSetting == null)
        {
            _soundSetting = PlayerPrefs.GetString("Kitchen_SoundSettings");

            if (_soundSetting == string.Empty)
                SetSoundSettings(true);
        }

        // Any stored value other than "Enable" counts as disabled.
        return _soundSetting == "Enable";
    }

    public void SetSoundSettings(bool state)
    {
        _soundSetting = state ? "Enable" : "Disable";

        PlayerPrefs.SetString("Kitchen_SoundSettings", _soundSetting);
    }

    public bool IsVibrationActive()
    {
        if (_vibrationSettings == null)
        {
            // Loads the vibration value the same way as sound, also defaulting to enabled.
            _vibrationSettings = PlayerPrefs.GetString("Kitchen_VibrationSettings");

            if (_vibrationSettings == string.Empty)
                SetVibrationSettings(true);
        }

        return _vibrationSettings == "Enable";
    }

    public void SetVibrationSettings(bool state)
    {
        _vibrationSettings = state ? "Enable" : "Disable";

        PlayerPrefs.SetString("Kitchen_VibrationSettings", _vibrationSettings);
    }
}
