/*
 * Holds IStack items as an ordered stack parented under this object, laid out in rows of
 * _maxInLine that each drop by _lineOffset. TakeItem applies the limits, announces the new count
 * through CheckForMax and positions only the newcomer. RemoveItem re-announces the count but
 * leaves the remaining items where they are until UpdateItemsOffset runs. The max panel sits above
 * a full stack and is shown whenever the announced count reaches _maxCount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Hands : MonoBehaviour
{
    [Header("Hands")]
    [SerializeField] private int _maxCount;
    [SerializeField] private int _maxInLine;
    [SerializeField] private float _lineOffset;

    [SerializeField] private Transform _holdPosition;
    [SerializeField] private Transform _maxPanel;
    
    [SerializeField] private List<IStack> _items;
    private float _pickUpSpeed;

    public event Action<int> onItemsCountChange;
    
    public bool IsPlayerHands;
    [HideInInspector] public HandsType _type;
    private void Start()
    {
        CalculateHandHeight();
    }

    /// <summary>
    /// With ignoreLimits false, refuses once the item count reaches _maxCount, and refuses a
    /// non-StackItem onto a top non-StackItem when any StackItem is held.
    /// </summary>
    public bool TakeItem(IStack item, bool ignoreLimits = false)
    {
        if (ignoreLimits == false)
        {
            if (ItemsAmount() >= _maxCount)
                return false;

            if (HasItem(ItemsType.StackItem) &&
                _items[^1].type != ItemsType.StackItem &&
                item.type != ItemsType.StackItem)
                return false;
        }
        
        item.SetParent(transform);
        
        // Passes 1 because the item is not in the list yet, so listeners already see the count
        // after the add, e.g. 5 when 4 were held.
        CheckForMax(1);

        _items.Add(item);
        UpdateItemsOffset(_items.Count - 1);
        
        return true;
    }

    /// <summary>
    /// Empty hands give false. A type already held counts as supply only while fewer than
    /// _maxInLine of it are held, and a type not held at all counts whenever anything is held.
    /// </summary>
    public bool HasSupply(ItemsType type)
    {
        if (ItemsAmount() == 0)
            return false;

        if (HasNoItems())
            return false;

        if (ItemsAmount(type) != 0)
        {
            return ItemsAmount(type) < _maxInLine;
        }

        return true;
    }
    
    public bool HasNoItems()
    {
        return ItemsAmount() == 0;
    }

    public bool CanTakeItems()
    {
        if (ItemsAmount() >= _maxCount)
            return false;

        return true;
    }
    
    /// <summary>
    /// Adds up each item's row depth, so with _maxInLine 2, _lineOffset 1 and 3 items the result is
    /// 0 + 0 + 1 = 1.
    /// </summary>
    public float CurrentYOffset()
    {
        int offsetRows = ItemsAmount();
        float height = 0;

        for (int i = 0; i < offsetRows; i++)
        {
            height -= OffsetOn(i).y;
        }
        
        return height;
    }
    
    public Vector3 CurrentOffset(bool isTrash = false)
    {
        // isTrash does not change the result.
        return OffsetOn(ItemsAmount() + 1);
    }
    
    public Vector3 OffsetOn(int index)
    {
        // This is integer division, so _maxInLine must be above zero; with _maxInLine 3, indexes 3
        // to 5 form row 1.
        int row = index / _maxInLine;

        // Each row sits _lineOffset lower; _lineOffset 1.5 at row 1 gives -1.5.
        float y = -_lineOffset * row;
        
        return new Vector3(0, y, 0);
    }

    public void UpdateItemsOffset(int removedIndex)
    {
        for (int i = removedIndex; i < _items.Count; i++)
        {
            _items[i].SMove(OffsetOn(i));
        }
    }
    
    public bool HasItem(ItemsType type)
    {
        if (ItemsAmount() == 0)
            return false;

        if (HasNoItems())
            return false;

        if (ItemsAmount(type) != 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true only when the top item has this type, because any deeper match stops the scan.
    /// With A, B, A (top last), asking for A returns the top item and asking for B returns false.
    /// </summary>
    public bool GetItem(ItemsType type, out IStack item)
    {
        item = null;
        
        var itemsAmount = ItemsAmount();
        
        for (int i = itemsAmount - 1; i >= 0; i--)
        {
            var newItem = _items[i];
            if (newItem.type != type)
                continue;
            
            if (i != itemsAmount - 1)
                break;

            item = newItem;
        }

        return item != null;
    }
    
    public IStack GetLastItem() 
    {
        if (HasNoItems())
            return null;
        
        return _items[^1];
    }

    /// <summary>
    /// Later items keep their old positions until UpdateItemsOffset runs.
    /// </summary>
    public void RemoveItem(IStack item)
    {
        _items.Remove(item);
        CheckForMax(0);
    }
    
    public int ItemsAmount()
    {
        return _items.Count;
    }

    public int ItemsAmount(ItemsType type)
    {
        int items = 0;

        if (ItemsAmount() == 0)
            return items;

        for (int i = 0; i < ItemsAmount(); i++)
        {
            if (_items[i].type == type)
            {
                items++;
            }
        }

        return items;
    }

    public void CheckForMax(int change)
    {
        if (Application.isPlaying == false)
            return;

        // change is what the items are about to change by.
        _maxPanel.gameObject.SetActive(ItemsAmount() + change >= _maxCount);
        onItemsCountChange?.Invoke(ItemsAmount() + change);
    }
    
    /// <summary>
    /// Puts the max panel on top of a full stack.
    /// </summary>
    public void CalculateHandHeight()
    {
        // OffsetOn gives a negative y, so subtracting it lifts the panel: _maxCount 10, _maxInLine
        // 5 and _lineOffset 0.5 put it one unit above the hold point.
        _maxPanel.localPosition = _holdPosition.localPosition - OffsetOn(_maxCount);
    }

    public void ChangeStackSize(int num)
    {
        // num may be negative, and the result is not clamped.
        _maxCount += num;
        CalculateHandHeight();
        CheckForMax(0);
    }
}
