/*
 * Displays the item count that _playerHands reports through onItemsCountChange; it subscribes in
 * Start, so the text changes only on events raised after that.
 */
using TMPro;
using UnityEngine;

public class ResourcesCounter : MonoBehaviour
{
    [SerializeField] private TMP_Text _counterText;
    [SerializeField] private ItemsType _counterType;
    private int _value;
    [SerializeField] private Hands _playerHands;

    private void Start()
    {
        _playerHands.onItemsCountChange += UpdateResourceCounter;
    }

    private void UpdateResourceCounter(int count)
    {
        _value = count;
        UpdateCounterText();
    }

    private void UpdateCounterText()
    {
        _counterText.text = _value.ToString();
    }
}
