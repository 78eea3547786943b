/*
 * Base MonoBehaviour for a tutorial step that holds a completion flag, a privately stored
 * completion callback exposed as an event, and inspector-set transforms and UnityEvents;
 * StartAction and CompleteAction are empty virtual hooks.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class TutorialAction : MonoBehaviour
{
	/// <summary>
	/// Subscriptions are forwarded directly to the private onCompleteHandler delegate.
	/// </summary>
	public event Action _onComplete
	{
		add
		{
			onCompleteHandler += value;
		}
		remove
		{
			onCompleteHandler -= value;
		}
	}

	/// <summary>
	/// Setting this only stores the flag and raises nothing.
	/// </summary>
	public bool IsActionComplete
	{
		get
		{
			return isActionComplete;
		}
		set
		{
			isActionComplete = value;
		}
	}

	private void Start()
	{
	}

	public virtual void StartAction()
	{
	}

	public virtual void CompleteAction()
	{
	}

    private Action onCompleteHandler;

    [Header("Not Nessecary")]
    public Transform cameraTipTarget;

	public Transform arrowPoint;

	public bool show;

	public bool _animatedActivation;

	public UnityEvent _activeAction;

	public UnityEvent _eventOnActivation;

	public UnityEvent _completeTutorialevent;

	private bool isActionComplete;
}
