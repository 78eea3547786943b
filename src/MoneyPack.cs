/*
 * A money pickup that flies into the player and pays into the wallet. When a Player-tagged
 * collider enters its trigger it registers with MoneyMovementManager, which calls MovetoPlayer
 * every fixed step until the pack reaches the player, adds its value to the wallet and resets
 * itself into the pool. Move tweens it to a spot with DOTween, and the DiactivateForATime
 * overloads hide it for a time through coroutines run on the pool.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MoneyPack : MonoBehaviour
{
    [SerializeField] private Collider _trigger;
    [SerializeField] private Collider _stackTrigger;
    [SerializeField] private int value;
    [SerializeField] private Rigidbody PhyscsRigidbody;
    [SerializeField] private Collider PhysicsCollider;
    [SerializeField] private bool IsPhysicsMoney;
    public bool IsCollected { get; set; }
    private Wallet _playerWallet;
    private Transform _playerTransform;
    private Vector3 _goalPosition;
    private Quaternion _goalRotation;
    private float _speed;
    private bool pickable;
    private bool _isMovingUp;
    private bool _isMovingToPlayer;
    
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.CompareTag("Player"))
        {
            MoneyMovementManager.Current.PickUpByPlayer(this);
            _playerTransform = other.transform;
            _playerWallet = GameController.GetPlayerWallet();
            // Turning off every child collider, this one included, keeps the trigger from firing
            // again and adding the pack to the list twice; Destroy turns them back on.
            foreach (var collider in GetComponentsInChildren<Collider>())
            {
                collider.enabled = false;
            }

            
            return;
        }
        
        if (other.transform.CompareTag("Wall"))
        {
            _trigger.enabled = false;
        }
    }

    /// <summary>
    /// Lifts the pack by height, then flies it to goal, turned to angle about x.
    /// </summary>
    public void Move(Vector3 goal, float height, int angle)
    {
        _goalPosition = goal;
        transform.DORotate(new Vector3(angle, 0, 0), 0.3f);
        // The lift and the turn run together for 0.3 s, and the flight to goal starts only once
        // the lift ends; from y = 1 with height 2 the pack rises to y = 3 first.
        transform.DOMove(transform.position + Vector3.up * height, 0.3f).OnComplete(() => transform.DOMove(goal, 0.3f));
    }

    /// <summary>
    /// One fixed step of the flight to the player, faster each step; on arrival the value goes
    /// to the wallet and the pack back to the pool.
    /// </summary>
    public void MovetoPlayer()
    {
        // With a 0.02 s step the speed is 0.4 after one step and 20 after one second, so the pack
        // speeds up steadily toward a point one unit above the player.
        _speed += 20f * Time.deltaTime;
        var goal = _playerTransform.position + Vector3.up;
        transform.position = Vector3.MoveTowards(transform.position, goal, _speed * Time.deltaTime);
        // MoveTowards lands exactly on the goal once the remaining distance fits in one step, so
        // this check ends the flight.
        if (transform.position != goal) return;
        _playerWallet.AddMoney(value);
        Destroy();
    }

    public void DiactivateForATime(float duration)
    {
        // Run by the pool, which stays active: a coroutine on this pack stops when it is deactivated.
        ObjectPooler.Current.StartCoroutine(DisableForTime(duration));
    }

    private IEnumerator DisableForTime(float duration)
    {
        gameObject.SetActive(false);
        yield return new WaitForSeconds(duration);
        gameObject.SetActive(true);
        
    }
    
    public void DiactivateForATime(float duration, Vector3 postion)
    {
        ObjectPooler.Current.StartCoroutine(DisableForTime(duration, postion));
    }

    private IEnumerator DisableForTime(float duration,Vector3 postion)
    {
        // With a duration of 1 the pack is hidden at the new position for the first second, shown
        // for the next, then hidden again.
        transform.position = postion;
        gameObject.SetActive(false);
        yield return new WaitForSeconds(duration);
        gameObject.SetActive(true);
        yield return new WaitForSeconds(duration);
        gameObject.SetActive(false);
        
    }
    
    
    private void Destroy()
    {
        IsCollected = false;
        pickable = false;
        _speed = 0;
        _playerWallet = null;
        MoneyMovementManager.Current.StopPickingUp(this);
        ObjectPooler.Current.ReturnMoneyPack(this);
        foreach (var collider in GetComponentsInChildren<Collider>())
        {
    
            collider.enabled = true;
        }
        _trigger.enabled = true;
    }


    private void OnDrawGizmos()
    {
        Gizmos.DrawLine(transform.position, _goalPosition);
    }
}
