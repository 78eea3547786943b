/*
 * Accumulates a trauma value from vibration requests, clamped to MaxTrauma. While the value stays
 * above zero, each FixedUpdate decays it and calls Handheld.Vibrate.
 */
using UnityEngine;

public class VibrationsManager : MonoBehaviour {

    public static VibrationsManager Current;

    public float MaxTrauma;
    public float SingleTrauma;
    public float SingleBigTrauma;
    public float ContiniousVibrationTrauma;
    public float FadeSpeed;

    public bool IsTraumaMultiplied = false;

    void Start() {
        Current = this;
    }

    public void MakeLittleVibration() {
        // A missing "isVibrationOn" key reads as 1 (on). Any other value disables vibration.
        if(PlayerPrefs.GetInt("isVibrationOn",1) != 1 || SingleTrauma == 0)
            return;
        _currentTrauma = Mathf.Clamp(_currentTrauma + SingleTrauma, 0, MaxTrauma);
    }
    public void MakeBigVibration() {
        if(PlayerPrefs.GetInt("isVibrationOn",1) != 1)
            return;
        _currentTrauma = Mathf.Clamp(_currentTrauma + SingleBigTrauma, 0, MaxTrauma);
    }
    public void MakeContiniousVibration() {
        if(PlayerPrefs.GetInt("isVibrationOn", 1) != 1)
            return;
        // Continuous vibration sets trauma directly, without clamping to MaxTrauma.
        _currentTrauma = ContiniousVibrationTrauma;
    }


    void FixedUpdate() {
        if(_currentTrauma < 0)
            return;

        // Multiplied mode scales the value each step: with a FadeSpeed of 5 and a 0.02 step, 1
        // becomes 0.1. Otherwise 0.1 is subtracted each step, so a value of 1 lasts about ten
        // steps.
        if(IsTraumaMultiplied)
            _currentTrauma = _currentTrauma * FadeSpeed * Time.fixedDeltaTime;
        else
            _currentTrauma -= FadeSpeed * Time.fixedDeltaTime;

        if(_currentTrauma > 0)
            MakeVibration();
    }

    float _currentTrauma;

    void MakeVibration() {
        Handheld.Vibrate();
    }
}
