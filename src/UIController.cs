/*
 * Wires the settings, sound, vibration, privacy and rewarded buttons, and opens or closes the
 * settings, rewarded, slider and offer panels through Animator bools. Sound and vibration choices
 * live in PlayerPrefs keys that Start reads and the buttons toggle; the sound choice also pauses
 * AudioListener. ShowRewardedUI or ShowRewardedPanel opens the rewarded panel and stores the offer
 * type, and ShowRewardedUI also stores the reward and collectable. AcceptRewardedOffer and
 * CloseRewardedOffer later act on that stored state. The offer panel uses whichever animator was
 * set last, and isOpenPanel reports whether the settings panel or an offer panel is open.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    [SerializeField] private Button _settingsButton;
    [SerializeField] private Button _settingsCloseButton;
    [SerializeField] private Button _soundButton;
    [SerializeField] private Button _vibrationButton;
    [SerializeField] private Button _privacyPolicyButton;
    [SerializeField] private Animator _settingsAnimator;

    [SerializeField] private Sprite _activeSettingButtonImage;
    [SerializeField] private Sprite _notActiveSettingButtonImage;

    [SerializeField] private Animator _rewardedUIAnimator;
    [SerializeField] private Button _rewardedAcceptButton;
    [SerializeField] private Button _rewardedCloseButton;
    [SerializeField] private TMP_Text _rewardedNameText;
    [SerializeField] private TMP_Text _rewardText;
    [SerializeField] private Image _rewardedItemImage;

    [SerializeField] private Animator _rewardedSliderAnimator;
    [SerializeField] private Slider _rewardedSlider;
    [SerializeField] private Image _rewardedSliderImage;
    [SerializeField] private TMP_Text _rewardedSliderText;

    [SerializeField] private TMP_Text _versionText;
    [SerializeField] private Animator _nitroButtonAnimator;
    [SerializeField] private WinPanel _winPanel;
    public GameObject CanvasStat;
    /// <summary>
    /// ShowOfferPanel sets this flag; together with _isSettingsOpened it makes up isOpenPanel.
    /// </summary>
    [HideInInspector] public bool offerPanelIsOpened;
    /// <summary>
    /// The three offer setters share this field, and each call overwrites the previous animator.
    /// </summary>
    private Animator _offerAnimator;
    private Image _soundButtonImage;
    private Image _vibrationButtonImage;

    private ADSController _adsController;
    /// <summary>
    /// These three fields hold the state of the last rewarded Show call, which the accept and close
    /// handlers act on.
    /// </summary>
    private SingleRewardedCollectable _currentCollectable;
    private SingleReward _currentSingleReward;
    private RewardedType _currentRewardedType;

    private bool _isSettingsOpened;

    public bool isOpenPanel => _isSettingsOpened || offerPanelIsOpened;

    private void Awake()
    {
        _settingsButton.onClick.AddListener(OpenSettins);
        _settingsCloseButton.onClick.AddListener(CloseSettings);
        _soundButton.onClick.AddListener(SoundButtonOnClick);
        _vibrationButton.onClick.AddListener(SoundVibrationOnClick);

        _rewardedAcceptButton.onClick.AddListener(AcceptRewardedOffer);
        _rewardedCloseButton.onClick.AddListener(CloseRewardedOffer);

        // The button Image components are cached so their sprites can be swapped on every toggle.
        _soundButtonImage = _soundButton.GetComponent<Image>();
        _vibrationButtonImage = _vibrationButton.GetComponent<Image>();

        _privacyPolicyButton.onClick.AddListener(ShowPrivacyPolicy);
        _versionText.text = Application.version;
    }

    private void Start()
    {
        _adsController = ADSController.Instance;

        // A missing preference counts as on, so sound and vibration default to enabled; a saved
        // mute pauses the audio again.
        AudioListener.pause = PlayerPrefs.GetInt("sound", 1) != 1;
        if (PlayerPrefs.GetInt("sound", 1) == 1)
            _soundButtonImage.sprite = _activeSettingButtonImage;
        else
            _soundButtonImage.sprite = _notActiveSettingButtonImage;

        if (PlayerPrefs.GetInt("isVibrationOn", 1) == 1)
            _vibrationButtonImage.sprite = _activeSettingButtonImage;
        else
            _vibrationButtonImage.sprite = _notActiveSettingButtonImage;
    }

    public void AcceptRewardedOffer()
    {
        HideRewardedUI();

        // For a single offer, the collectable handles the reward, and only when a rewarded ad can
        // be shown. Otherwise the panel simply hides and nothing is granted.
        if (_currentRewardedType == RewardedType.SingleOffer)
        {
            if (_adsController.CanShowRewardedAD())
                _currentCollectable.AcceptADSOffer();

            return;
        }

        // Every other type, Tip included, logs an event and grants _currentSingleReward. That is
        // the reward stored by the last ShowRewardedUI call, because ShowRewardedPanel and
        // ShowTipPanel do not set it. A "+1" popup in the reward type's colours follows.
        AFModule.Instance.LogButtonEvent("UI", "special_reward_accept_" + _currentSingleReward.Type.ToString());
        _currentSingleReward.AcceptItem();
        PopupController.Instance.SetPopup(PopupController.Instance.GetTextColorScheme(_currentSingleReward.Type), _currentSingleReward.Type.ToString() + " +1");
    }

    public void CloseRewardedOffer()
    {
        HideRewardedUI();

        // Only a single offer hides its collectable's zone on close; other types just hide the
        // panel.
        if (_currentRewardedType == RewardedType.SingleOffer)
            _currentCollectable.HideZone();
    }

    public void ShowRewardedUI(SingleReward reward, SingleRewardedCollectable collectable, string rewardText)
    {
        // The type is set here so that accepting or closing routes back to this collectable.
        _currentRewardedType = RewardedType.SingleOffer;

        _currentCollectable = collectable;
        _currentSingleReward = reward;
        _rewardText.text = rewardText;

        _rewardedNameText.text = reward.Type.ToString();
        _rewardedItemImage.sprite = reward.RewardItemSprite;

        _rewardedUIAnimator.SetBool("active", true);
    }

    public void HideRewardedUI()
    {
        _rewardedUIAnimator.SetBool("active", false);
    }

    public void ShowRewardedPanel(RewardedType type)
    {
        _currentRewardedType = type;
        _rewardedNameText.text = type.ToString();
        _rewardedUIAnimator.SetBool("active", true);
    }

    public void ShowTipPanel(int moneyAmount)
    {
        // The amount fills the reward text, so 50 shows "50", and the panel title becomes "Tip".
        _rewardText.text = moneyAmount.ToString();
        ShowRewardedPanel(RewardedType.Tip);
    }

    public void ShowWinPanel() => _winPanel.Activate();

    public void NitroButtonBlinking(bool state) => _nitroButtonAnimator.SetBool("blinking", state);

    public void SetX2OfferAnimator(Animator animator) => _offerAnimator = animator;

    public void SetTrashOfferAnimator(Animator animator) => _offerAnimator = animator;

    public void SetMoneyEffectAnimator(Animator animator) => _offerAnimator = animator;

    /// <summary>
    /// Opens or closes the offer whose animator was set last.
    /// </summary>
    public void ShowOfferPanel(bool state)
    {
        offerPanelIsOpened = state;
        _offerAnimator.SetBool("active", state);
    }

    private void OpenSettins()
    {
        _isSettingsOpened = true;
        // The flag and the animator parameter change together, which keeps isOpenPanel in step
        // with what is shown.
        _settingsAnimator.SetBool("opened", true);
    }

    private void CloseSettings()
    {
        _isSettingsOpened = false;
        _settingsAnimator.SetBool("opened", false);
    }

    private void SoundButtonOnClick()
    {
        // The toggle reads the saved value, not the sprite, and a missing key counts as 1. The
        // first press therefore saves 0, shows the inactive sprite and pauses all audio.
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            _soundButtonImage.sprite = _notActiveSettingButtonImage;
            PlayerPrefs.SetInt("sound", 0);
            AudioListener.pause = true;
        }

        else
        {
            _soundButtonImage.sprite = _activeSettingButtonImage;
            PlayerPrefs.SetInt("sound", 1);
            AudioListener.pause = false;
        }
    }

    private void SoundVibrationOnClick()
    {
        // This toggle changes only the saved key and the sprite; nothing here triggers vibration.
        if (PlayerPrefs.GetInt("isVibrationOn", 1) == 1)
        {
            _vibrationButtonImage.sprite = _notActiveSettingButtonImage;
            PlayerPrefs.SetInt("isVibrationOn", 0);
        }
        else
        {
            _vibrationButtonImage.sprite = _activeSettingButtonImage;
            PlayerPrefs.SetInt("isVibrationOn", 1);
        }
    }

    public void ShowRewardedSlider(SingleReward reward)
    {
        _rewardedSliderAnimator.SetBool("active", true);

        _rewardedSliderText.text = reward.Type.ToString();
        _rewardedSliderImage.sprite = reward.RewardItemSprite;
    }

    public void HideRewardedSlider()
    {
        _rewardedSliderAnimator.SetBool("active", false);
    }

    public void SetRewardedSliderParams(float maxTime, float time)
    {
        // maxTime becomes the slider's maximum and time its value; with the minimum at 0, passing
        // 10 and 4 fills the slider to 40 percent.
        _rewardedSlider.maxValue = maxTime;
        _rewardedSlider.value = time;
    }

    private void ShowPrivacyPolicy()
    {
        // Opens the policy page through the platform's URL handler.
        Application.OpenURL("https://privacy.example/policy");
    }
}
