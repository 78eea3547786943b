/*
 * Runs the level's ads: an interstitial countdown, rewarded pickups spawned on timers at preset
 * markers, and offer panels whose rewards are given only after a rewarded ad succeeds. Update
 * counts all timers on unscaled time once the tutorial allows it, and acts on them only while no
 * UI panel is open. A spawned pickup raises OnCollect into AgreeToRewardedCollectableOffer, which
 * shows the ad, applies speed and money, destroys the pickup and frees its marker through
 * CountCollectableRewarded. Other scripts reach it through the static Instance, and Start looks up
 * the scene objects it needs, so those must exist when it runs.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class ADSController : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so with several controllers the last one to wake is used.
    /// </summary>
    public static ADSController Instance;

    /// <summary>
    /// Compared with a roll of 0 to 99, so a value of 30 gives a 30 in 100 chance.
    /// </summary>
    public int TrashADPercentChance;
    public Animator TrashOfferAnimator;
    public Animator X2OfferAnimator;
    public Animator moneyEffectAnimator;
    public TMPro.TMP_Text TrashOfferText;
    public TMPro.TMP_Text MoneyEffectTextText;

    [SerializeField] private float _interstitialInterval;
    [SerializeField] private SingleRewardedCollectable _rewardedCollectable;
    [SerializeField] private Transform[] _rewardedPositions;
    [SerializeField] private float _rewardedMoneyMultiplier;
    [SerializeField] private float _movementRewardedLenght;
    [SerializeField] private bool _hasRewardedCollectables;


    /// <summary>
    /// Markers holding a live pickup; ShowRewardedCollectable never picks these, and only
    /// CountCollectableRewarded removes them.
    /// </summary>
    private List<Transform> _takenRewardedPositions;
    /// <summary>
    /// Rebuilt on each ShowRewardedCollectable call, then added to as markers are freed.
    /// </summary>
    private List<Transform> _freeRewardedPositions;
    private SingleRewardedCollectable _moneyRewardedCollectable;
    private SingleRewardedCollectable _speedRewardedCollectable;
    private Wallet _wallet;
    private UIController _uiController;
    private TutorialController _tutorialController;
    private PlayerMovement _playerMovement;
    private Joystick _input;
    private X2Zone _x2Zone;
    private float _timer;
    /// <summary>
    /// The rewarded timers start at zero, so speed and money pickups are tried on the first
    /// counting frame with no panel open.
    /// </summary>
    private float _speedRewardedTimer;
    private float _moneyRewardedTimer;
    private int _offerAmount;
    private bool _hasTutorial;
    private bool _canCount;
    /// <summary>
    /// Loads the full interstitial interval once, when counting first becomes allowed, so no
    /// interstitial fires straight away.
    /// </summary>
    private bool _needToUpdateTimer;
    private Animator _trashOffer;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        _rewardedCollectable.ObjShouldBeActive();
        _takenRewardedPositions = new List<Transform>();
        // Markers stay hidden until a pickup is placed on them.
        for (var i = 0; i < _rewardedPositions.Length; i++)
            _rewardedPositions[i].gameObject.SetActive(false);

        _canCount = false;
        _needToUpdateTimer = true;
        _offerAmount = Random.Range(0, 100);
        _x2Zone = FindObjectOfType<X2Zone>();
        _wallet = FindObjectOfType<Wallet>();
        _uiController = FindObjectOfType<UIController>();
        _tutorialController = FindObjectOfType<TutorialController>();
        _playerMovement = FindObjectOfType<PlayerMovement>();
        _input = FindObjectOfType<Joystick>();
        // Read once here: if no tutorial is active at start, Update never waits for one.
        _hasTutorial = _tutorialController.IsTutorialActive();
    }

    private void OnDestroy()
    {
        _rewardedCollectable.OnCollect -= AgreeToRewardedCollectableOffer;
    }

    private void Update()
    {
        // Counting starts at once without a tutorial, else when it completes.
        _canCount = !_hasTutorial || _tutorialController.IsTutorialComplete();
        if (_canCount)
        {
            if (_needToUpdateTimer)
            {
                _timer = _interstitialInterval;
                _needToUpdateTimer = false;
            }

            // Unscaled time keeps the countdowns running while Time.timeScale is zero.
            _timer -= Time.unscaledDeltaTime;

            _speedRewardedTimer -= Time.unscaledDeltaTime;

            _moneyRewardedTimer -= Time.unscaledDeltaTime;

            // Timers keep falling while a panel is open, so any that already reached zero can fire
            // on the first frame after it closes.
            if (!_uiController.isOpenPanel)
            {
                // When the countdown has run out but no interstitial is loaded, _timer stays at or
                // below zero and this check repeats every frame until one is ready.
                if (_timer <= 0 && MaxSdk.IsInterstitialReady())
                {
                    _timer = _interstitialInterval;
                    ShowInterstitialAD(null);
                }

                if (_speedRewardedTimer <= 0 && _hasRewardedCollectables)
                {
                    ShowRewardedCollectable(false);
                    // Re-rolled even if ShowRewardedCollectable spawned nothing because no ad was
                    // ready or every marker was taken.
                    _speedRewardedTimer = Random.Range(0, 60f);
                }

                if (_moneyRewardedTimer <= 0 && _hasRewardedCollectables)
                {
                    ShowRewardedCollectable(true);
                    _moneyRewardedTimer = Random.Range(0, 30f);
                }
            }
        }
    }

    public void CountCollectableRewarded(SingleRewardedCollectable collected)
    {
        // Frees the position of the collected pickup. Both timers are then re-rolled.
        foreach (var pos in _rewardedPositions)
        {
            // Matching by exact position works because each pickup is instantiated at its marker's
            // position.
            if (pos.gameObject.activeSelf && pos.position == collected.transform.position)
            {
                pos.gameObject.SetActive(false);
                _takenRewardedPositions.RemoveAt(_takenRewardedPositions.IndexOf(pos));
                _freeRewardedPositions.Add(pos);
                _speedRewardedTimer = Random.Range(0, 60f);
                _moneyRewardedTimer = Random.Range(0, 30f);
                return;
            }
        }
    }

    /// <summary>
    /// Inspector button that spawns a speed pickup by hand, under the same ad and free-marker
    /// checks.
    /// </summary>
    [Button]
    public void ShowRewardedItem() => ShowRewardedCollectable(false);

    public void ShowRewardedCollectable(bool isMoney)
    {
        // A pickup is only spawned while a rewarded ad is ready to back it.
        if (!MaxSdk.IsRewardedAdReady())
            return;

        Vector3 pos = Vector3.zero;

        _freeRewardedPositions = new List<Transform>();
        foreach (var position in _rewardedPositions)
        {
            if (!_takenRewardedPositions.Contains(position))
            {
                _freeRewardedPositions.Add(position);
            }
        }

        // With every marker taken, nothing is spawned and no state changes.
        if (_freeRewardedPositions.Count == 0)
            return;
        // Integer Random.Range excludes the upper bound: with 3 free markers, index is 0, 1 or 2.
        var index = Random.Range(0, _freeRewardedPositions.Count);
        _takenRewardedPositions.Add(_freeRewardedPositions[index]);
        // The chosen marker was just appended, so [^1] refers to it for the rest of the method.
        pos = _takenRewardedPositions[^1].position;

        _takenRewardedPositions[^1].gameObject.SetActive(true);
        if (isMoney)
        {
            _moneyRewardedCollectable =
                Instantiate(_rewardedCollectable, pos, Quaternion.identity);
            _moneyRewardedCollectable.OnCollect += AgreeToRewardedCollectableOffer;
            // MoneyBag or MoneyCase.
            _moneyRewardedCollectable.ShowRewardedCollectable(_takenRewardedPositions[^1], (RewardedType)Random.Range(2, 4));
        }
        else
        {
            _speedRewardedCollectable =
                Instantiate(_rewardedCollectable, pos, Quaternion.identity);
            _speedRewardedCollectable.OnCollect += AgreeToRewardedCollectableOffer;
            // Jetpack or Howerboard.
            _speedRewardedCollectable.ShowRewardedCollectable(_takenRewardedPositions[^1], (RewardedType)Random.Range(0, 2));
        }
    }

    /// <summary>
    /// With no ad ready nothing is shown and callback is never called, so callers hear of neither
    /// success nor failure.
    /// </summary>
    public void ShowRewardedAD(Action<bool> callback)
    {
        if (MaxSdk.IsRewardedAdReady())
            MaxSdk.ShowRewardedAd(isRef: false, (ok) =>
            {
                RewardedCompleted();
                callback(ok);
            });
    }

    public void RewardedCompleted()
    {
    }

    /// <summary>
    /// Readiness is not checked here; Update checks IsInterstitialReady before calling.
    /// </summary>
    public void ShowInterstitialAD(Action callback)
    {
        MaxSdk.ShowInterstitial(callback: callback);
    }

    public bool CanShowRewardedAD()
    {
        return MaxSdk.IsRewardedAdReady();
    }

    /// <summary>
    /// type is not used; onRewarded runs only when the ad reports success.
    /// </summary>
    public void ShowAdRewardAction(EnumClass.AdType type, Action onRewarded)
    {
        ShowRewardedAD((ok) =>
        {
            if (ok)
                onRewarded();
        });
    }

    /// <summary>
    /// Called when a film ends: with TrashADPercentChance percent, and an ad ready, opens the trash
    /// offer. The roll is then made again.
    /// </summary>
    public bool HasCinemaTableAds()
    {
        // The roll is spent even when no ad is ready: with TrashADPercentChance 25, rolls 0 to 24
        // pass, and a fresh roll is made either way.
        var has = _offerAmount < TrashADPercentChance && CanShowRewardedAD();
        _offerAmount = Random.Range(0, 100);
        if (has)
            OpenTrashOffer();
        return has;
    }

    #region X2Offers

    public void TryMakeTrashOffer()
    {
        ShowRewardedAD((ok) =>
        {
            if (ok)
            {
                MakeMoneyEffect();
                _playerMovement.BoostX2Trash();
            }
        });
    }

    public void TryMakeTrailerOffer()
    {
        ShowRewardedAD((ok) =>
        {
            if (ok)
            {
                _playerMovement.BoostSpeedX2();
            }
        });
    }

    public void OpenX2Offer(X2Zone zone)
    {
        // Passing true finds an Animator on an inactive child, which is then shown as the offer
        // visual.
        var x2 = zone.GetComponentInChildren<Animator>(true);
        // Nothing happens while an offer panel is already open, so at most one offer shows at a
        // time.
        if (!_uiController.offerPanelIsOpened)
        {
            _uiController.NitroButtonBlinking(true);
            _uiController.SetX2OfferAnimator(x2);
            // Kept so CloseX2Offer destroys this same object.
            X2OfferAnimator = x2;
            X2OfferAnimator.gameObject.SetActive(true);

            _uiController.ShowOfferPanel(true);
        }
    }

    public void OpenTrailerOffer()
    {
        if (!_uiController.offerPanelIsOpened)
        {
            _uiController.NitroButtonBlinking(true);
            OpenX2Offer(X2Zone.Trailer);
        }
    }

    public void OpenTrashOffer()
    {
        if (!_uiController.offerPanelIsOpened)
        {
            _uiController.NitroButtonBlinking(true);

            // A new copy of the template is made for each offer and kept in _trashOffer for
            // CloseTrashOffer to destroy.
            var t = _trashOffer = Instantiate(TrashOfferAnimator, _uiController.CanvasStat.transform);
            t.gameObject.SetActive(true);
            // As first sibling it is drawn first under the canvas, so later siblings draw over it.
            t.transform.SetAsFirstSibling();
            TrashOfferText = t.GetComponentInChildren<TMP_Text>();
            _uiController.SetTrashOfferAnimator(t);
            _uiController.ShowOfferPanel(true);
        }
    }

    public void AgreeToTrashOffer()
    {
        _playerMovement.OfferTrashOffer();
        CloseTrashOffer();
    }

    public void AgreeToX2Offer()
    {
        _playerMovement.BoostSpeedX2();
        CloseX2Offer();
    }

    public void AgreeToRewardedCollectableOffer(SingleReward reward, SingleRewardedCollectable collectable)
    {
        ShowRewardedAD((ok) =>
        {
            if (ok)
            {
                // A reward may carry both speed and money; each part applies when its value is
                // above zero.
                if (reward.RewardedSpeed > 0)
                    _playerMovement.StartRewardedMovement(_movementRewardedLenght, reward);
                if (reward.MoneyAmount > 0)
                    _wallet.AddMoney(_rewardedMoneyMultiplier * reward.MoneyAmount);
                // Destroy takes effect at the end of the frame, so the pickup's transform is still
                // readable when its marker is freed next.
                Destroy(collectable.gameObject);
                CountCollectableRewarded(collectable);
            }
        });
    }

    public void CloseTrashOffer()
    {
        // Relies on OpenTrashOffer having stored the instance to destroy.
        Destroy(_trashOffer.gameObject);
        _uiController.NitroButtonBlinking(false);
        _uiController.ShowOfferPanel(false);
    }

    public void CloseX2Offer()
    {
        Destroy(X2OfferAnimator.gameObject);
        _uiController.NitroButtonBlinking(false);
        _uiController.ShowOfferPanel(false);
    }

    private void MakeMoneyEffect()
    {
        // Like OpenTrashOffer, this places a new copy at the back of the canvas and opens the
        // offer panel, but the copy goes to the UI controller instead of a field here.
        var t = Instantiate(moneyEffectAnimator, _uiController.CanvasStat.transform);
        t.gameObject.SetActive(true);
        t.transform.SetAsFirstSibling();
        MoneyEffectTextText = t.GetComponentInChildren<TMP_Text>();
        _uiController.SetMoneyEffectAnimator(t);
        _uiController.ShowOfferPanel(true);
    }

    #endregion
}
