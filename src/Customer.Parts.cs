using System;
using System.Collections;
using UnityEngine;

public partial class Customer
{
    [SerializeField] private float _actionDuration = 5f;

    [field: SerializeField] public AnimationController AnimationController { get; private set; }
    public CommonWorker CurrentCommonWorker { get; private set; }

    public void ChangeWorker(CommonWorker worker)
    {
        CurrentCommonWorker = worker;
    }

    public void SitDown(Chair chair)
    {
        _takenChair = chair;
        SitDown(chair.sitPlace);
    }

    /// <summary>
    /// Money is spawned in the customer's right hand, and the throw animation carries it away.
    /// </summary>
    public Vector3 GetMoneyPointLocalpos()
    {
        return transform.InverseTransformPoint(_rightHandPlace.position);
    }

    public void StartSpawnMoney()
    {
        _animator.SetTrigger("ThrowMoney");
    }

    /// <summary>
    /// The customer cannot get angry until the cooldown has passed; then canGetAngry applies.
    /// </summary>
    public void StartCooldown(int seconds, bool canGetAngry)
    {
        _canGetAngry = false;
        StartCoroutine(Timer(() => _canGetAngry = canGetAngry, seconds));
    }

    private void TutorialQuestFinished()
    {
        if (IsTutorialCharacter)
            TutorController.ForceNewAction();
    }

    private IEnumerator Timer(Action onEnd) => Timer(onEnd, _actionDuration);

    private IEnumerator Timer(Action onEnd, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        onEnd();
    }
}
