/*
 * Drives a radial fill image as a countdown from a set maximum to zero, firing start and finish
 * events and hiding itself through the inherited scale-out whenever a run finishes. StartCountDown
 * shows the timer and starts CountDown; StopCountDown then zeroes the value, drains it with
 * DropCountDown, or leaves the bar where it stopped. Both coroutines share _currentValue and stop
 * each other on entry, so one drains it at a time.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ProgressTimer : Sign {
    [Header("Timer")]
    [SerializeField] private Image _progress;
    [SerializeField] private float _maxValue;
    [SerializeField] private float _currentValue;
    [SerializeField] private bool _resetOnStop;
    [SerializeField] private bool _dropDownOnStop;
    public event Action OnCountDownStart;
    public event Action OnCountDownFinish;

    private Coroutine countDown;
    private Coroutine dropCountDown;
    private bool _ended;

    private void Awake() {
        Disable();
        // Every finish, including one that follows a stop, hides the timer again.
        OnCountDownFinish += Disable;
    }

    public void SetMaxValues(float maxValue) {
        _maxValue = maxValue;
    }

    public void SetMaxValues(float maxValue, bool resetOnStop) {
        SetMaxValues(maxValue);
        _resetOnStop = resetOnStop;
    }

    public void SetMaxValues(float maxValue, bool resetOnStop, bool dropDownOnStop) {
        SetMaxValues(maxValue, resetOnStop);
        _dropDownOnStop = dropDownOnStop;
    }

    public void StartCountDown() {
        _ended = false;
        // The timer hides itself between countdowns; a coroutine needs it shown.
        Enable();
        countDown = StartCoroutine(CountDown());
    }

    IEnumerator CountDown() {
        Enable();
        if (dropCountDown != null)
            StopCoroutine(dropCountDown);

        _currentValue = _maxValue;
        _progress.fillAmount = 1;

        OnCountDownStart?.Invoke();

        // _ended lets StopCountDown end this loop on the next frame, after which the finish event
        // still fires.
        while (_currentValue > 0 && !_ended) {
            _currentValue -= Time.deltaTime;
            UpdateCircleProgress();
            yield return null;
        }

        OnCountDownFinish?.Invoke();
    }

    IEnumerator DropCountDown() {
        Enable();
        // Started from StopCountDown, this runs before the stopped CountDown resumes, so that run
        // never reaches its own finish event and only this one fires.
        if (countDown != null)
            StopCoroutine(countDown);

        while (_currentValue > 0) {
            _currentValue -= Time.deltaTime;
            UpdateCircleProgress();
            yield return null;
        }

        OnCountDownFinish?.Invoke();
    }

    public void StopCountDown() {
        _ended = true;
        if (_resetOnStop)
            ResetProgress();
        else if (_dropDownOnStop)
            dropCountDown = StartCoroutine(DropCountDown());
    }

    public void ResetProgress() {
        _currentValue = 0;
    }

    public void SetProgress(float value) {
        _currentValue = value;
        UpdateCircleProgress();
    }

    void UpdateCircleProgress() {
        _progress.fillAmount = GetProgressPercent();
    }

    public float GetProgress() {
        return _currentValue;
    }

    /// <summary>
    /// With _maxValue 4 and 1 second left, this gives a fill of 0.25.
    /// </summary>
    public float GetProgressPercent() {
        return _currentValue / _maxValue;
    }

    public float GetMaxValue() {
        return _maxValue;
    }

    public override void DisableAction() {
        base.DisableAction();
    }
}
