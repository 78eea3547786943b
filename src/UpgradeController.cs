/*
 * Acts as the central upgrade shop. On startup it hides workers that were not bought, finds the
 * wallet, the ads controller, the suppliers and the non-player hands, initializes every upgrade
 * and worker option, and then replays saved upgrade levels. UI buttons call its Buy methods with
 * an option index, and the upgrade zone opens and closes the panel through the animator.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class UpgradeController : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one referenced.
    /// </summary>
    public static UpgradeController _instance;

    public Animator UpgradePanelAnimator;

    public SingleUpgradeOption[] UpgradeOptions;
    public SingleWorkerBuyOption[] WorkerOptions = new SingleWorkerBuyOption[0];
    [SerializeField]
    Supplier[] Suppliers;
    Hands[] WorkersHands;
    [SerializeField]
    Worker[] Workers;
    public Hands PlayerHands;
    public PlayerMovement MovementController;
    // The queue whose worker a worker purchase sets.
    [FormerlySerializedAs("dd")]
    public GameObject QueueObject;

    public Color BuyColor;
    public Color GrayColor;

    Wallet _wallet;
    ADSController _adsController;

    void Awake() {
        _instance = this;
        // A missing key reads as 0: workers stay hidden until bought. The player's hands stay.
        if(PlayerPrefs.GetInt("IsWorkerBought") == 0) {
            // IsWorkerBought is one key shared by all workers: once it is non-zero, none of them
            // are hidden here.
            for(int i = 0; i < Workers.Length;i++)
                if(Workers[i].WorkerObject.activeSelf)
                    Workers[i].WorkerObject.SetActive(false);
        }
        foreach(var item in UpgradeOptions) {
            if(PlayerPrefs.GetInt(item.SaveName) != 0)
                item.LVLText.text = $"LVL {PlayerPrefs.GetInt(item.SaveName)}";
        }
    }

    void Start() {
        InitializeWorkersAndUpgrades();
        ApplyUpgrades();
    }

    /// <summary>
    /// This must run before ApplyUpgrades, since options need these references. It includes
    /// inactive Hands, but not the player's.
    /// </summary>
    public void InitializeWorkersAndUpgrades() {
        _wallet = FindObjectOfType<Wallet>();
        _adsController = FindObjectOfType<ADSController>();

        // Suppliers is replaced by every Supplier found in the scene, whatever was serialized.
        Suppliers = FindObjectsOfType<Supplier>();
        WorkersHands = System.Array.FindAll(FindObjectsOfType<Hands>(true), h => !h.IsPlayerHands);
        for(int i = 0; i < UpgradeOptions.Length;i++)
            UpgradeOptions[i].InitializeUpgradeOption(Suppliers, WorkersHands, Workers, PlayerHands, MovementController, BuyColor,GrayColor,_adsController);
        foreach(var option in WorkerOptions)
            option.InitializeWorkerBuyOption(_adsController, BuyColor, GrayColor);
    }

    public void OpenUpgrageMenu() {
        // The wallet is looked up again each time the menu opens.
        _wallet = FindObjectOfType<Wallet>();
        UpgradePanelAnimator.SetFloat("Speed", 5);
        UpgradePanelAnimator.Play("Open");
        UpdateVisual();
    }
    public void CloseUpgrageMenu() {
        // Closing plays the same "Open" state and differs only in setting Speed to -6 instead of
        // 5.
        UpgradePanelAnimator.SetFloat("Speed", -6);
        UpgradePanelAnimator.Play("Open");
    }

    public void BuyUpgrade(int num) {
        // num must be a valid index into UpgradeOptions; after a paid purchase the option
        // refreshes its own buttons.
        UpgradeOptions[num].BuyUpgrade(_wallet);
    }

    public void BuyRewardedUpgrade(int num) {
        UpgradeOptions[num].BuyUpgrade(_wallet,_adsController);
    }

    public void BuyWorker(int num) {
        WorkerOptions[num].BuyWorker(_wallet);
        // Paid worker purchases refresh all buttons here, while the rewarded overloads below do
        // not.
        UpdateVisual();
    }

    public void BuyRewardedWorker(int num) {
        WorkerOptions[num].BuyWorker(_wallet, _adsController);
    }

    void UpdateVisual() {
        for(int i = 0;i < UpgradeOptions.Length;i++) {
            UpgradeOptions[i].UpdateRenderers(_wallet);
        }
        foreach(var option in WorkerOptions)
            option.UpdateRenderers(_wallet);
    }

    public void ApplyUpgrades() {
        for(int i = 0; i < UpgradeOptions.Length; i++) {
            // Depends on the label text set in Awake. The saved count is read once, as
            // ApplyUpgrade rewrites that same key.
            if(UpgradeOptions[i].LVLText.text != "LVL 0") {
                // For example, a saved value of 3 calls ApplyUpgrade three times, with the forces
                // at indexes 0, 1 and 2, and rewrites the key to 1, then 2, then 3.
                for(int j = 0, saved = PlayerPrefs.GetInt(UpgradeOptions[i].SaveName); j < saved;j++) {
                    UpgradeOptions[i].ApplyUpgrade();
                }
            }
        }
    }
}
