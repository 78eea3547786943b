using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Wires upgrade options to suppliers, workers and player, and drives the shop panel.
/// </summary>
public class UpgradeController : MonoBehaviour {

    public static UpgradeController _instance;

    public Animator UpgradePanelAnimator;

    public SingleUpgradeOption[] UpgradeOptions;
    [SerializeField]
    Supplier[] Suppliers;
    Hands[] WorkersHands;
    [SerializeField]
    Worker[] Workers;
    public Hands PlayerHands;
    public PlayerMovement MovementController;
    // The queue whose worker a worker purchase sets.
    public GameObject dd;

    public Color BuyColor;
    public Color GrayColor;

    Wallet _wallet;
    ADSController _adsController;

    void Awake() {
        _instance = this;
        // A missing key reads as 0. Only the Hands component is destroyed, while its object is
        // just deactivated.
        if(PlayerPrefs.GetInt("IsWorkerBought") == 0) {
            PlayerHands.PlayerHandsObject.SetActive(false);
            Destroy(PlayerHands);
            for(int i = 0; i < Workers.Length;i++)
                if(Workers[i].WorkerObject.activeSelf)
                    Workers[i].WorkerObject.SetActive(false);
            Destroy(Workers[0].gameObject);
            
        }
        // Labels are restored from saves before any upgrade is applied. A saved 0 keeps the
        // scene's label text.
        foreach(var item in UpgradeOptions) {
            if(PlayerPrefs.GetInt(item.SaveName) != 0)
                item.LVLText.text = $"LVL {PlayerPrefs.GetInt(item.SaveName)}";
        }
    }

    /// <summary>
    /// This must run before ApplyUpgrades, since options need these references. It includes
    /// inactive Hands.
    /// </summary>
    public void InitializeWorkersAndUpgrades() {
        _wallet = FindObjectOfType<Wallet>();
        _adsController = FindObjectOfType<ADSController>();

        Suppliers = FindObjectsOfType<Supplier>();
        WorkersHands = FindObjectsOfType<Hands>(true);
        for(int i = 0; i < UpgradeOptions.Length;i++)
            UpgradeOptions[i].InitializeUpgradeOption(Suppliers, WorkersHands, Workers, PlayerHands, MovementController, BuyColor,GrayColor,_adsController);
    }

    public void OpenUpgrageMenu() {
        _wallet = FindObjectOfType<Wallet>();
        UpgradePanelAnimator.SetFloat("Speed", 5);
        UpgradePanelAnimator.Play("Open");
        UpdateVisual();
    }
    public void CloseUpgrageMenu() {
        // Plays the same clip backwards. A magnitude of 6 against 5 makes closing slightly faster.
        UpgradePanelAnimator.SetFloat("Speed", -6);
        UpgradePanelAnimator.Play("Open");
    }

    public void BuyUpgrade(int num) {
        UpgradeOptions[num].BuyUpgrade(_wallet);
    }

    public void BuyRewardedUpgrade(int num) {
        UpgradeOptions[num].BuyUpgrade(_wallet,_adsController);
    }

    void UpdateVisual() {
        for(int i = 0;i < UpgradeOptions.Length;i++) {
            UpgradeOptions[i].UpdateRenderers(_wallet);
        }
    }

    public void ApplyUpgrades() {
        for(int i = 0; i < UpgradeOptions.Length; i++) {
            // Depends on the label text set in Awake. The loop bound is reread from PlayerPrefs
            // each pass, and ApplyUpgrade rewrites that same key.
            if(UpgradeOptions[i].LVLText.text != "LVL 0") {
                for(int j = 0; j < PlayerPrefs.GetInt(UpgradeOptions[i].SaveName);j++) {
                    UpgradeOptions[i].ApplyUpgrade();
                }
            }
        }
    }
}
