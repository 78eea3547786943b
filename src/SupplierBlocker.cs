/*
 * Switches one serialized TriggerObject between blocked and unblocked on request, and keeps the
 * last request in _blockState.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SupplierBlocker : MonoBehaviour
{
	[SerializeField]
	private ItemsType _itemsFilter;

	[SerializeField]
	private TriggerObject _trigger;

	private bool _blockState;

	public void BlockSupplier()
	{
		_blockState = true;
		_trigger.Block();
	}

	public void UnBlockSupplier()
	{
		_blockState = false;
		_trigger.UnBlock();
	}
}
