/*
 * A pickup placed at a given transform that shows one reward type. ShowRewardedCollectable must
 * run first: it resolves the player, UI and wallet, and picks and shows the matching reward. It
 * also wires the trigger and scales the pickup in. When the player enters, the UI depends on the
 * type: Cone opens the rewarded panel, Tip and Happy open the tip panel with the stored amount,
 * and other types open the ad offer. Accepting the offer raises OnCollect with the current reward.
 * HideRewardedCollectable turns everything off and resets the type to None.
 */
using System;
using DG.Tweening;
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine;

public class SingleRewardedCollectable : MonoBehaviour
{
    /// <summary>
    /// One entry per reward type; null entries are skipped in every loop.
    /// </summary>
    [SerializeField]
    private SingleReward[] _rewards;

    [SerializeField]
    private RewardedType _currentRewardType;

    private TriggerObject _trigger;

    private PlayerMovement _playerMovement;

    private UIController _uiController;

    private Wallet _wallet;

    private SingleReward _currentReward;

    /// <summary>
    /// Scale captured in Awake; the show tween grows back to it.
    /// </summary>
    private Vector3 _startScale;

    private Transform _collectableTransform;

    private float _checkTime;

    private float _timer;

    /// <summary>
    /// Only updated for Tip and Happy, so other types keep the previous amount.
    /// </summary>
    private int _moneyAmount;

    private bool _isActive;

    private bool _playerInTrigger;

    public event Action<SingleReward, SingleRewardedCollectable> OnCollect;

    private void Awake()
    {
        // The first child holds the visible pickup, its trigger and its feedback player.
        _collectableTransform = transform.GetChild(0);

        if (_collectableTransform == null)
            return;

        _trigger = _collectableTransform.GetComponentInChildren<TriggerObject>();

        _startScale = _collectableTransform.localScale;
    }

    public void ShowRewardedCollectable(Transform position, RewardedType type, int moneyAmount = 0)
    {
        // These references are fetched again on every show.
        _playerMovement = GameController.Current.GetPlayer().GettingMotion();

        _uiController = GameController.Current.UIController;

        _wallet = GameController.Current.Wallet(true);

        _checkTime = 0.1f;

        _timer = 0;

        if (_collectableTransform == null)
            _collectableTransform = transform.GetChild(0);

        _collectableTransform.position = position.transform.position;

        _collectableTransform.rotation = position.transform.rotation;

        _collectableTransform.gameObject.SetActive(true);

        // For example, with rewards [Money, Tip, Cone] and type Tip, Money and Cone are hidden and
        // Tip becomes current. If several entries match, the last one wins; if none match,
        // _currentReward keeps its earlier value.
        for (var i = 0; i < _rewards.Length; i++)
        {
            if (_rewards[i] == null) continue;

            if (_rewards[i].Type != type)
            {
                _rewards[i].gameObject.SetActive(false);
            }
            else
            {
                _currentReward = _rewards[i];

                _currentReward.transform.position = position.transform.position;

                _currentReward.transform.rotation = position.transform.rotation;

                // The money amount is stored for Tip and Happy, which show it on the tip panel.
                if (_currentReward.Type == RewardedType.Tip || _currentReward.Type == RewardedType.Happy)
                    _moneyAmount = moneyAmount;

                // A Cone reward becomes current, but its own object is not switched on here.
                if (_currentReward.Type != RewardedType.Cone)
                    _currentReward.gameObject.SetActive(true);
            }
        }

        _currentRewardType = type;

        // Callbacks are wired again on each show.
        _trigger.Init(PlayerComeInTrigger, PlayerLeaveTrigger);

        // Starts from zero scale, then plays the feedback and grows to the start scale over 0.3
        // seconds.
        _collectableTransform.localScale = Vector3.zero;

        _collectableTransform.GetComponentInChildren<MMF_Player>().PlayFeedbacks();
        _collectableTransform.DOScale(_startScale, 0.3f);

        _playerInTrigger = false;

        _isActive = true;
    }

    public void HideRewardedCollectable()
    {
        // Clears the active flag first, so ObjShouldBeActive reports false once hiding begins.
        _isActive = false;

        for (var i = 0; i < _rewards.Length; i++)
        {
            if (_rewards[i] == null) continue;

            // Runs once per non-null reward, but only ever hides the same first child.
            transform.GetChild(0).gameObject.SetActive(false);

            _rewards[i].gameObject.SetActive(false);
        }

        _currentRewardType = RewardedType.None;
    }

    public bool ObjShouldBeActive() => _isActive;

    /// <summary>
    /// Hands the current reward to the subscribers, which show the ad and pay it out.
    /// </summary>
    public void AcceptADSOffer() => OnCollect?.Invoke(_currentReward, this);

    /// <summary>
    /// Reads _currentReward, so ShowRewardedCollectable must have picked a reward first.
    /// </summary>
    public bool HasPointTransform()
    {
        return _currentReward.PointTransform != null;
    }

    public Transform GetRewardedPointTransform()
    {
        return _currentReward.PointTransform;
    }

    /// <summary>
    /// The player counts as inside within 2 units. For example, 1.5 units away opens the reward UI,
    /// while 3 units away goes to ShowZone.
    /// </summary>
    private void PlayerStopped()
    {
        _timer = 0f;

        var distance =
            Vector3.Distance(
                _playerMovement.transform.position, _collectableTransform.position);

        if (distance < 2f)
        {
            _playerInTrigger = true;

            ShowRewardedUI();
        }
        else
        {
            _playerInTrigger = false;

            ShowZone();
        }
    }

    private void PlayerComeInTrigger(Component other)
    {
        _playerInTrigger = true;

        ShowRewardedUI();
    }

    private void PlayerLeaveTrigger(Component other)
    {
        _playerInTrigger = false;

        ShowZone();
    }

    private void ShowRewardedUI()
    {
        if (_uiController == null)
            _uiController = GameController.Current.UIController;

        switch (_currentRewardType)
        {
            case RewardedType.Cone:
                _uiController.ShowRewardedPanel(RewardedType.Cone);

                break;

            case RewardedType.Happy:
            {
                // Tip and Happy hide the pickup before showing the tip panel with the stored
                // amount.
                transform.GetChild(0).gameObject.SetActive(false);

                _uiController.ShowTipPanel(_moneyAmount);

                break;
            }

            case RewardedType.Tip:
            {
                transform.GetChild(0).gameObject.SetActive(false);

                _uiController.ShowTipPanel(_moneyAmount);

                break;
            }

            // Money and speed rewards open the ad offer for this pickup.
            default:
                _uiController.ShowRewardedUI(_currentReward, this, _currentReward.RewardName);

                break;
        }
    }

    /// <summary>
    /// Only makes sure the UI controller is resolved; it opens nothing.
    /// </summary>
    private void ShowZone()
    {
        if (_uiController == null)
            _uiController = GameController.Current.UIController;
    }

    public void HideZone()
    {
        // Relies on _uiController already being set by a show or trigger call.
        _uiController.HideRewardedUI();
    }
}
