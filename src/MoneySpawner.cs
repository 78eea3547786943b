using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MoneySpawner : MonoBehaviour
{
    [SerializeField, Header("General")] private MoneyPack _money;
    [SerializeField] private LayerMask _groundMask;
    [Header("Bounds")]
    [SerializeField] private float _maxYHeight;
    private float _upStartSpawnPoint;
    private Transform spawnPoint;
    [SerializeField] private float _moneyXSpawnRange;
    [SerializeField] private float _moneyZSpawnRange;
    [Header("Offsets and Grid")]
    [SerializeField] private float _leanDelay;
    private bool _randomRotation;
    [SerializeField] private float _moneyXperiodSpawn;
    [SerializeField] private float _moneyZperiodSpawn;
    [SerializeField] private Vector3 _hitOffset;
    private Vector3 _currentHitOffset;

    private float stackYOffset;
    [SerializeField] private Dictionary<Vector3, int> usedPositions = new Dictionary<Vector3, int>();
    
    public void SetSpawnPoint(Transform point) => spawnPoint = point;

    /// <summary>
    /// Places count bills one after another, each dropped onto the ground under a grid slot and
    /// flown to the spawn point. SetSpawnPoint must be called first, since spawnPoint is only
    /// assigned there.
    /// </summary>
    public void SpawnMoney(int count)
    {
        for (int i = 0; i < count; i++)
        {
            var position = GetPositionForMoneyRaycast();

            var money = Instantiate(_money, position, Quaternion.identity, transform);
            money.Move(spawnPoint.transform.position, _upStartSpawnPoint, -90);

            stackYOffset += _money.transform.localScale.y;
        }
    }

    public Vector3 GetPositionForMoneyRaycast()
    {
        var pos = transform.localPosition;
        while (true)
        {
            // Grid column and row come from how many usedPositions entries hold non-negative and
            // negative values, counted again on each pass as entries are added. With an empty
            // dictionary both are zero, so the first bill starts at the spawner's own local position.
            float spawnX = usedPositions.Count(x => x.Value >= 0) * _moneyXperiodSpawn;
            float spawnZ = usedPositions.Count(x => x.Value < 0) * _moneyZperiodSpawn;

            // Resets the vertical stack offset on every pass, so the height added in SpawnMoney
            // never reaches the ray origin.
            stackYOffset = 0;

            // The ray starts 2 units above the grid slot, plus the current hit offset, so it falls
            // onto whatever the ground mask catches below.
            pos = transform.localPosition + new Vector3(spawnX, 0, -spawnZ) + new Vector3(0, 2, 0) + new Vector3(0, stackYOffset, 0) + _currentHitOffset;

            if (Physics.Raycast(new Ray(pos, Vector3.down), out var hit, Mathf.Infinity, _groundMask))
            {
                // The bill lands on the hit point.
                pos = hit.point;

                // Once this condition holds, every later ray is shifted by _hitOffset until
                // ClearLoopData resets it.
                if (!_money.transform.rotation.eulerAngles.z.Equals(0) || hit.transform.rotation.eulerAngles.z < 90 || hit.transform.rotation.eulerAngles.z > 270)
                {
                    _currentHitOffset = _hitOffset;
                }
            }

            // When the landing point is above _maxYHeight, a new entry is appended and the next slot
            // is tested. An empty dictionary counts as a last entry of 0 at the origin.
            if (pos.y > _maxYHeight)
            {
                var lastCount = usedPositions.LastOrDefault().Value;
                int offset;
                if (lastCount > 0)
                {
                    offset = 1;
                }
                else
                {
                    offset = -1;
                }
                // The new key is the last key moved by _leanDelay along x. Its value steps one
                // further away from zero in the last entry's direction, for example 2 becomes 3
                // and -1 becomes -2.
                usedPositions.Add(usedPositions.LastOrDefault().Key + new Vector3(_leanDelay, 0, 0), lastCount + offset);
            }
            else
                break;
        }
        return pos;
    }
    /// <summary>
    /// Returns 1 when the row that the last entry points to has reached its span, and 0 otherwise,
    /// including when the dictionary is empty. The offset argument is not read.
    /// </summary>
    public int CheckOffset(Vector3 offset)
    {
        if (usedPositions.Count <= 0)
            return 0;

        var lastCount = usedPositions[usedPositions.Last().Key];
        int offsetValue;
        if (lastCount > 0)
        {
            offsetValue = 1;
        }
        else
        {
            offsetValue = -1;
        }

        int sameOffsetCount = usedPositions.Count(x => offsetValue > 0 ? x.Value >= 0 : x.Value < 0);

        // With an x range of 5 and a period of 1, this returns 1 once more than 5 non-negative
        // entries exist. The z branch below counts the negative entries and already triggers at
        // equality.
        if (offsetValue > 0 && sameOffsetCount > (_moneyXSpawnRange / _moneyXperiodSpawn))
        {
            return 1;
        }
        if (offsetValue < 0 && sameOffsetCount >= (_moneyZSpawnRange / _moneyZperiodSpawn))
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Clears the grid state so the next batch starts again at the spawner's origin.
    /// </summary>
    public void ClearLoopData()
    {
        stackYOffset = 0;
        _currentHitOffset = Vector3.zero;

        usedPositions.Clear();
    }
}
