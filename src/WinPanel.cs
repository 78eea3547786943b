/*
 * Shows and hides a win panel through its CanvasGroup: Activate makes it visible with "You win"
 * and lets it take input, and Diactivate hides it and lets clicks pass through.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WinPanel : MonoBehaviour
{
    [SerializeField] private CanvasGroup _group;
    [SerializeField] private TMP_Text _text;
    public Button next;

    private bool _isActivated;

    public void Activate()
    {
        _group.interactable = true;
        _text.text = "You win";
        // Alpha 1 makes the group visible, while interactable and blocksRaycasts let the next
        // button take clicks and keep them from reaching UI behind.
        _group.alpha = 1;
        _group.blocksRaycasts = true;
        _isActivated = true;
        _group.interactable = true;
        _group.blocksRaycasts = true;

        SetInteractive();
    }

    private void SetInteractive()
    {
        _isActivated = true;
        _group.interactable = true;
        _group.blocksRaycasts = true;
    }

    private void SetNotInteractive()
    {
        _isActivated = false;
        _group.interactable = false;
        _group.blocksRaycasts = false;
    }

    public void Diactivate()
    {
        _group.interactable = false;
        _group.blocksRaycasts = false;
        _group.alpha = 0;
        _isActivated = false;
    }
}
