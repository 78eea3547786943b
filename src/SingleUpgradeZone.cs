/*
 * Opens the parent UpgradeController's menu when a collider with a TriggerFlag in its parents
 * enters, and closes the menu on any trigger end.
 */
using UnityEngine;

public class SingleUpgradeZone : INeedTrigger {

    UpgradeController _upgradeController;
    Player _player;

    void Start() {
        // The controller must be on this object or on one of its parents.
        _upgradeController = GetComponentInParent<UpgradeController>();
    }

    public override void OnTriggerEnd(Component flag) {
        _upgradeController.CloseUpgrageMenu();
    }

    public override void OnTriggerStart(Component Flag) {
        var Trigger = Flag.GetComponentInParent<TriggerFlag>();
        if(Trigger != null) {
            _player = Flag.GetComponent<Player>();
            _upgradeController.OpenUpgrageMenu();
        }
    }

    public override void OnTriggerStaying(Component Flag) {

    }
}
