using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one pool of money packs for each prefab; a returned pack goes back to the pool it came from.
/// </summary>
public class ObjectPooler : MonoBehaviour
{
    public static ObjectPooler Current;

    private readonly Dictionary<MoneyPack, Stack<MoneyPack>> _pools = new Dictionary<MoneyPack, Stack<MoneyPack>>();
    private readonly Dictionary<MoneyPack, Stack<MoneyPack>> _poolOfPack = new Dictionary<MoneyPack, Stack<MoneyPack>>();

    private void Awake()
    {
        Current = this;
    }

    public MoneyPack GetMoneyPack(MoneyPack prefab)
    {
        if (!_pools.TryGetValue(prefab, out var pool))
            _pools[prefab] = pool = new Stack<MoneyPack>();

        var pack = pool.Count > 0 ? pool.Pop() : Instantiate(prefab);
        _poolOfPack[pack] = pool;
        pack.gameObject.SetActive(true);
        return pack;
    }

    public void ReturnMoneyPack(MoneyPack pack)
    {
        pack.gameObject.SetActive(false);
        pack.transform.SetParent(transform);
        // A pack made elsewhere (MoneySpawner instantiates its own) is only put away.
        if (_poolOfPack.TryGetValue(pack, out var pool)) pool.Push(pack);
    }
}
