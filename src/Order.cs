/*
 * Pairs an Inspector-set serve type, read-only to other code, with the sprite shown for that
 * order.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Order : MonoBehaviour
{
	[SerializeField]
	private ServeType _type;

	public Sprite orderSprite;

	public ServeType type
	{
		get
		{
			return _type;
		}
		private set
		{
			_type = value;
		}
	}
}
