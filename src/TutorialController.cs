/*
 * Runs a tutorial made of steps kept in an inspector list and shows them one at a time.
 * LevelFinish stores a PlayerPrefs flag that Awake reads to turn the tutorial off on later loads.
 * After a delay, Start hides the steps that use animated activation and calls StartNextAction.
 * StartNextAction advances _currentAction and runs ShowAction as a coroutine. Animated steps are
 * reached by moving a guide arrow that the camera follows; plain steps are switched on at once.
 * Once the index passes the last step, CompleteAction marks the tutorial done, enables every step
 * and points the camera at the player's character.
 */
using System.Collections;
using UnityEngine;
using NaughtyAttributes;
using System.Collections.Generic;

public class TutorialController : MonoBehaviour
{
    [SerializeField, Header("Tutorial")] private CameraFollow _camera;
    private Transform _cameraTarget;

    [SerializeField] private Player _player;
    [SerializeField] private TutorialArrow _arrow;

    /// <summary>
    /// The list order is the display order, because StartNextAction indexes it with _currentAction.
    /// </summary>
    [SerializeField] private List<TutorialAction> _actions;
    [SerializeField] private bool _activateOnStart;
    [SerializeField] private float _startDelay;

    private TutorialAction _activeAction;
    [SerializeField] private int _currentAction;
    [SerializeField] private bool _isTutorialCompleted;

    [SerializeField, Header("Animations Duration")] private float _timeToMoveToPoint;
    [SerializeField] private float _timeToWait;
    [SerializeField] private float _delayToShowNextAction;

    private ProgressionController _progressionController;
    private string _saveName;
    private List<Customer> _characters = new List<Customer>();
    private int _arrivedCharacters;

    private void Awake()
    {
        _progressionController = ProgressionController.Instance;
        _saveName = "tutorial";
        // Only a stored 1 (written by LevelFinish) marks the tutorial completed; a missing key or
        // any other value leaves it to _activateOnStart.
        if (PlayerPrefs.GetInt(_saveName, 0) == 1)
            _isTutorialCompleted = true;

        // The camera's first target is kept so it can be restored after the arrow has taken the
        // camera over.
        _cameraTarget = _camera._target;
    }

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(_startDelay);

        // Starts at -1 so the first StartNextAction moves to index 0.
        _currentAction = -1;

        if (IsTutorialActive())
        {
            foreach (TutorialAction action in _actions)
                action.gameObject.SetActive(!action._animatedActivation);

            StartNextAction();
            _camera._target = _cameraTarget;
        }
    }

    public IEnumerator ShowAction(TutorialAction action)
    {
        _activeAction = action;

        if (_activeAction._animatedActivation)
        {
            _arrow.transform.position = _player._character.transform.position;
            _arrow.Activate();

            _camera._target = _arrow.transform;

            // MoveTargetTo returns after _timeToMoveToPoint plus _timeToWait seconds; for example,
            // values of 1 and 0.5 give a 1.5 second pause.
            yield return MoveTargetTo(action.gameObject.transform);

            // This wait is a tenth of the step delay: with _delayToShowNextAction at 2, the step
            // appears 0.2 seconds after the arrow stops.
            yield return new WaitForSeconds(_delayToShowNextAction / 10);

            _arrow.Deactivate();

            _activeAction.gameObject.SetActive(true);

            _activeAction._activeAction?.Invoke();

            yield return new WaitForSeconds(_delayToShowNextAction);

            // The camera returns to its saved target only after the last step in the list;
            // otherwise it keeps the target MoveTargetTo left it.
            if (_actions.Count == _currentAction + 1)
                _camera._target = _cameraTarget;
        }

        else
        {
            _activeAction.gameObject.SetActive(true);

            _activeAction._activeAction?.Invoke();

            yield return null;
        }

        _activeAction._eventOnActivation?.Invoke();
    }

    private IEnumerator WaitBetweenActions()
    {
        yield return new WaitForSeconds(_delayToShowNextAction);
        StartNextAction();
    }

    /// <summary>
    /// Places the arrow at the player, then at the point, and hides it after both waits have
    /// passed.
    /// </summary>
    private IEnumerator MoveTargetTo(Transform point)
    {
        _arrow.Activate();
        _arrow.transform.position = _player.transform.position;

        _camera._target = _arrow.transform;
        _arrow.transform.position = point.position;

        yield return new WaitForSeconds(_timeToMoveToPoint);
        yield return new WaitForSeconds(_timeToWait);

        _arrow.Deactivate();
        _camera._target = _player.transform;
    }

    public void StartNextAction()
    {
        // With 3 steps, a call made while _currentAction is 2 finishes the tutorial instead of
        // indexing past the end.
        if (_actions.Count == _currentAction + 1)
        {
            CompleteAction();
            return;
        }

        _currentAction += 1;
        StartCoroutine(ShowAction(_actions[_currentAction]));
    }

    public void AddAction(TutorialAction action)
    {
        // Every step already in the list is completed before the new one is appended. The index
        // does not change, so the new step appears on a later StartNextAction.
        foreach (var item in _actions)
            item.CompleteAction();

        _actions.Add(action);
    }

    public bool IsTutorialComplete() => _isTutorialCompleted;

    /// <summary>
    /// Both conditions must hold: if the tutorial is disabled in the inspector or saved as
    /// completed, Start shows nothing.
    /// </summary>
    public bool IsTutorialActive() => _activateOnStart && !_isTutorialCompleted;

    public void AddCharacter(Customer character)
    {
        if (!_characters.Contains(character))
            _characters.Add(character);
    }

    /// <summary>
    /// Counts the tutorial customers that have arrived; their served orders finish the steps.
    /// </summary>
    public void CharacterArrived()
    {
        _arrivedCharacters++;
    }

    /// <summary>
    /// Saves the tutorial as passed, so the next level starts without it.
    /// </summary>
    public void LevelFinish()
    {
        PlayerPrefs.SetInt(_saveName, 1);
    }

    public void ForceNewAction()
    {
        // The current step is completed before advancing, so skipping ahead through this path
        // still runs its completion.
        _activeAction.CompleteAction();
        StartNextAction();
    }

    private void CompleteAction()
    {
        _isTutorialCompleted = true;

        _activeAction.CompleteAction();
        _activeAction._completeTutorialevent.Invoke();

        // After the tutorial, every step's object is active, including animated steps that were
        // never reached.
        foreach (TutorialAction action in _actions)
            action.gameObject.SetActive(true);

        _camera._target = _player._character.transform;
    }
}
