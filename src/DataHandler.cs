/*
 * Publishes its inspector-set DataSet as the static CurrentDataSet on Awake; reads before that
 * Awake see null.
 */
using System;
using UnityEngine;

public class DataHandler : MonoBehaviour
{
    [Serializable]
    public class DataSet
    {
        public float CustomerSpeed;
    }

    [SerializeField] private DataSet _dataSet;

    public static DataSet CurrentDataSet { get; private set; }

    private void Awake()
    {
        CurrentDataSet = _dataSet;
    }
}
