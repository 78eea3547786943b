/*
 * Shows a progress count as "count/max", so SetMaxCount(10) then UpdateCountText(3) reads "3/10".
 */
using TMPro;
using UnityEngine;

public class CounterCanvas : MonoBehaviour
{
    [SerializeField] private TMP_Text _countText;

    private int _maxCount;

    public void SetMaxCount(int maxCount)
    {
        _maxCount = maxCount;
    }

    public void UpdateCountText(int count)
    {
        _countText.text = $"{count}/{_maxCount}";
    }
}
