using TMPro;
using UnityEngine;

/// <summary>
/// Shows the hint for the next step, one tip per purchase, the way Cinema.ShowTip shows its own.
/// </summary>
public class TipController : MonoBehaviour
{
    [SerializeField] private Animator _tipAnimator;
    [SerializeField] private TMP_Text _tipText;
    [SerializeField] private string[] _tips;

    private int _currentTip;

    public void ForceActivation()
    {
        if (_currentTip >= _tips.Length)
            return;

        _tipAnimator.SetBool("IsVisible", true);
        _tipText.text = _tips[_currentTip++];
    }
}
