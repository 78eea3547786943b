using System.Collections.Generic;
using UnityEngine;
public class MoneySpawnController : MonoBehaviour
{  
    [HeaderAttribute ("General")]
    [SerializeField] private MoneyPack _moneyForServices;
    [SerializeField] private MoneyPack _moneyPhysics;
    [SerializeField] private LayerMask _groundMask;
    [SerializeField] private float MoneyThrowForce;
    
    [HeaderAttribute("Bounds")]
    [SerializeField] private float _maxYHeight;
    private float _upStartSpawnPoint;
    [SerializeField] private float _moneyXSpawnRange;
    [SerializeField] private float _moneyZSpawnRange;
    
    [HeaderAttribute("Offsets and Grid")]
    private float _leanDelay;
    private bool _randomRotation;
    private float _moneyXperiodSpawn;
    private float _moneyZperiodSpawn;
    //z - вверх вниз ближе дальше
    //x - лево право
    [SerializeField] private Vector3 _hitOffset;
    private Vector3 _currentHitOffset;
    private Vector3 _throwVector;
    private float stackYOffset;
    private Transform _goal;

    [SerializeField] private Dictionary<Vector3, int> usedPositions = new Dictionary<Vector3, int>();
    /// <summary>
    /// Spawns up to count pooled packs as a grid under point; the loop stops early once count
    /// reaches zero, so a count of zero or less spawns nothing.
    /// </summary>
    public void SpawnMoney(int count, Transform point)
    {
        // Full pack size along each axis; world-space bounds include scale and rotation.
        Vector3 packOffset = _moneyForServices.GetComponent<BoxCollider>().bounds.extents * 2f;
        // The rows move this start, not the caller's point, which the packs are parented to.
        Vector3 start = point.position;
    
        // Number of layers that fit under _maxYHeight, for example 1.0 / 0.2 gives 5; this value
        // is 0 until _maxYHeight is set, and then nothing spawns.
        int _counterY = (int)(_maxYHeight / (2f * _moneyForServices.GetComponent<BoxCollider>().bounds.extents.y)); 
        
        // The Z count is built from the X range and X size, and the X count from the Z range
        // and Z size, matching the loop roles below.
        int _counterZ =(int)( (_moneyXSpawnRange*2) / packOffset.x);
        
        int _counterX = (int)((_moneyZSpawnRange*2) / packOffset.z);
        
        for (int i = 0; i < _counterX; i++)
        {
            for (int j = 0; j < _counterZ; j++)
            {
                for (int k = 0; k < _counterY; k++)
                {
                    if (count <= 0) break;
                    MoneyPack pack_spawn = ObjectPooler.Current.GetMoneyPack(_moneyForServices);

                    pack_spawn.transform.rotation = point.transform.rotation;
                    pack_spawn.transform.position = start +
                        new Vector3(packOffset.x * j, packOffset.y * k, packOffset.z * i);
                    pack_spawn.transform.SetParent(point);
                    
                    count--;
                }
                if (count <= 0) break;
                
                if ( start.y-packOffset.y * _counterY > _maxYHeight ) stackYOffset += _hitOffset.y;
                // The next row starts from the shifted position.
                start += new Vector3(0,0,packOffset.z);
                _currentHitOffset = _hitOffset;
                _currentHitOffset.y = 0;
            }
            if (count <= 0) break;
            start += _hitOffset;
            _currentHitOffset = Vector3.zero;
        }
    }
    
    /// <summary>
    /// Spawns one physics pack at the customer's money point whatever count is passed, and
    /// throws it MoneyThrowForce high to the goal.
    /// </summary>
    public void SpawnMoney(int count, Customer customer)
    {
        MoneyPack pack = ObjectPooler.Current.GetMoneyPack(_moneyPhysics);
    
        pack.transform.SetParent(customer.transform);
        pack.transform.localPosition = customer.GetMoneyPointLocalpos();
    
        customer.StartSpawnMoney();
        pack.transform.SetParent(_goal);
        pack.Move(_goal.position, MoneyThrowForce, 0);
    }
    
    /// <summary>
    /// Starts a new round of payments: money goes to the customer itself until SetNewGoal.
    /// </summary>
    public void Init()
    {
        _goal = transform;
        ClearLoopData();
    }

    public void SetNewGoal(Transform goal)
    {
        _goal = goal;
    }

    /// <summary>
    /// A single pack is thrown by the customer; a number of packs is laid out at the goal.
    /// </summary>
    public void ThrowMoney()
    {
        SpawnMoney(1, GetComponent<Customer>());
    }

    public void ThrowMoney(int count)
    {
        SpawnMoney(count, _goal);
    }

    public Vector3 GetPositionForMoneyRaycast()
    {
        Vector3 vector3 =transform.position+new Vector3(0,0,-_moneyZSpawnRange) +
            new Vector3(_moneyForServices.GetComponent<BoxCollider>().bounds.extents.x,0, _moneyForServices.GetComponent<BoxCollider>().bounds.extents.z);
        vector3.y = _upStartSpawnPoint;
        return vector3;
    }
    
    /// <summary>
    /// Returns how many of 4 slots remain at this offset; a missing or full key gives 4, so a full
    /// key is never reported as 0.
    /// </summary>
    public int CheckOffset(Vector3 offset)
    {
       if (usedPositions.ContainsKey(offset))
           if (usedPositions[offset] < 4) return 4 - usedPositions[offset];
        return 4;
    }

    public  void ClearLoopData()
    {
        // Clears the per-loop slot counts.
        usedPositions.Clear();
    }

}
