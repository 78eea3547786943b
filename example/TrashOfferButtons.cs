// Stands for the trash offer prefab's onClick entries: a copy keeps those, while listeners added in code are not copied.
using UnityEngine;
using UnityEngine.UI;

public class TrashOfferButtons : MonoBehaviour
{
    void Awake()
    {
        var ads = ADSController.Instance;
        var buttons = GetComponentsInChildren<Button>();
        buttons[0].onClick.AddListener(ads.TryMakeTrashOffer);
        buttons[0].onClick.AddListener(ads.CloseTrashOffer);
        buttons[1].onClick.AddListener(ads.CloseTrashOffer);
    }
}
