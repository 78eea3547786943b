using TMPro;
using UnityEngine;

/// <summary>
/// Pops up a short text, coloured by the scheme of the reward it tells about.
/// </summary>
public class PopupController : MonoBehaviour
{
    public static PopupController Instance;

    [SerializeField] private Animator _popupAnimator;
    [SerializeField] private TMP_Text _popupText;
    // One colour per RewardedType, in the enum's order.
    [SerializeField] private Color[] _textColorSchemes;

    private void Awake()
    {
        Instance = this;
    }

    public Color GetTextColorScheme(RewardedType type) => _textColorSchemes[(int)type];

    public void SetPopup(Color scheme, string text)
    {
        _popupText.color = scheme;
        _popupText.text = text;
        _popupAnimator.SetTrigger("Show");
    }
}
