using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A hall's seating: the customers are those who own its chairs.
/// </summary>
public class CinemaPlace : MonoBehaviour
{
    public List<Customer> GetChairCustomers()
    {
        return GetComponentsInChildren<Chair>().Where(chair => chair.owner != null).Select(chair => chair.owner).ToList();
    }
}
