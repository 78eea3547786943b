/*
 * A pickable stack item that adds no behaviour to IStack.
 */
using UnityEngine;

public class PlankResource : IStack
{
}
