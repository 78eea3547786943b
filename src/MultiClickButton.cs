/*
 * Raises onMultiClick when actionButton is clicked _neededClicks times within _timeForclick
 * seconds of the first click, otherwise resets. The first click starts a coroutine that checks the
 * count once per frame.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MultiClickButton : MonoBehaviour
{
    [SerializeField] private float _timeForclick;
    private float lastClickTime;

    [SerializeField] private int _neededClicks;
    private int _currentClick = 0;

    public Button actionButton;
    public UnityEvent onMultiClick;

    private void Awake()
    {
        actionButton.onClick.AddListener(Count);
    }

    private void CheckTimeBetweenClicks()
    {
        _currentClick = 0;
    }

    private void Count()
    {
        _currentClick++;
        if (_currentClick == 1)
        {
            StartCoroutine(StartCountDown());
        }
    }

    private IEnumerator StartCountDown()
    {
        float elapsed = 0f;
        // With _neededClicks 3 and _timeForclick 0.5, a third click within about 0.5 s ends this
        // loop; with _neededClicks 1 the loop is skipped and the first click fires the event.
        while (_currentClick < _neededClicks)
        {
            if (elapsed >= _timeForclick)
            {
                _currentClick = 0;
                yield break;
            }

            elapsed += Time.deltaTime;
            yield return null;
        }

        onMultiClick?.Invoke();
        _currentClick = 0;
    }
}
