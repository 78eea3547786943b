using UnityEngine;

/// <summary>
/// A staff member who attends to customers; busy from a serve until the customer stands up.
/// </summary>
public class CommonWorker : MonoBehaviour
{
    public bool isBusy;

    public void Serve(IStack order, Customer customer)
    {
        isBusy = true;
        order.Disappear();
        customer.Served();
    }
}
