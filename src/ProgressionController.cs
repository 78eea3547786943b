/*
 * Keeps a progression index that selects which single BuyPlan entry is visible. Start loads the
 * index from SaveController and resolves the tip and tutorial controllers. ObjectBought schedules
 * Upgrade half a second later. Upgrade advances the index, refreshes the visible plan and saves
 * the index. If the tutorial is complete it also finishes the level; otherwise it sends analytics
 * at certain indexes. All methods share _currentProgressionNum, so SaveController.instance must
 * exist before Start runs.
 */
using UnityEngine;

public class ProgressionController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; a later instance overwrites an earlier one.
    /// </summary>
    public static ProgressionController Instance;

    [SerializeField]
    private SinglePlan[] BuyPlan;

    private SaveController _saveController;

    private TipController _tipController;

    private TutorialController _tutorialController;

    private int _currentProgressionNum;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        _saveController = SaveController.instance;

        _currentProgressionNum = _saveController.GetProgression();

        // GameController.Current may be null, and the checks below fall back to other routes when
        // it is.
        _tutorialController = GameController.Current?.TutorialController;

        if (GameController.Current != null)
            _tipController = GameController.Current.TipController;

        // A tip controller is searched for in the scene only when GameController supplied none.
        if (_tipController == null)
            _tipController = FindObjectOfType<TipController>();

        // Only the plan whose index equals the progression is shown. For example, with progression
        // 2 and four plans, only plan 2 is active; a progression of 4 or more hides all four.
        for (var i = 0; i < BuyPlan.Length; i++)
        {
            if (_currentProgressionNum == i)
                BuyPlan[i].gameObject.SetActive(true);
            else
                BuyPlan[i].gameObject.SetActive(false);
        }
    }

    public void ObjectBought()
    {
        // Invoke finds the method by its name, so this string must match Upgrade exactly.
        Invoke("Upgrade", 0.5f);
    }

    private void Upgrade()
    {
        _currentProgressionNum++;

        _tipController.ForceActivation();

        for (var i = 0; i < BuyPlan.Length; i++)
        {
            if (_currentProgressionNum == i)
                BuyPlan[i].gameObject.SetActive(true);
            else
                BuyPlan[i].gameObject.SetActive(false);
        }

        // Reaching BuyPlan.Length means the last plan was bought and no plan is visible. For
        // example, with four plans, buying at index 3 gives 4 == Length, so progression is saved
        // back as 0 after the win panel.
        if (_tutorialController.IsTutorialComplete() && _currentProgressionNum == BuyPlan.Length)
        {
            if (GameController.Current != null)
                GameController.Current.UIController.ShowWinPanel();

            _tutorialController.LevelFinish();

            _saveController.SetProgression(0);

            if (GameController.Current != null)
                GameController.Current.ShopController.Unlock();
            else
                SceneChanger.Current.LoadNextScene();
        }
        else
        {
            // The tutorial is done but plans remain, so the advanced index is saved and the level
            // still ends.
            if (_tutorialController.IsTutorialComplete())
            {
                _tutorialController.LevelFinish();

                _saveController.SetProgression(_currentProgressionNum);

                if (GameController.Current != null)
                    GameController.Current.ShopController.Unlock();
                else
                    SceneChanger.Current.LoadNextScene();
            }
            else
            {
                // While the tutorial runs, progress is saved and purchases at indexes 1 and 3
                // report named analytics events.
                _saveController.SetProgression(_currentProgressionNum);

                if (_currentProgressionNum == 3)
                {
                    Analytics.Current.Echo("purchase_big_conveyor");

                    if (GameController.Current != null)
                        GameController.Current.AppsFlyerWrapper.SendLevelInfo("purchase_big_conveyor");
                }
                else if (_currentProgressionNum == 1)
                {
                    Analytics.Current.Echo("purchase_cafe");

                    if (GameController.Current != null)
                        GameController.Current.AppsFlyerWrapper.SendLevelInfo("purchase_cafe");
                }
            }
        }
    }

    public void DisplayBuyOptions()
    {
        // Saves the unchanged index before re-showing the matching plan.
        _saveController.SetProgression(_currentProgressionNum);

        for (var i = 0; i < BuyPlan.Length; i++)
        {
            if (_currentProgressionNum == i)
                BuyPlan[i].gameObject.SetActive(true);
            else
                BuyPlan[i].gameObject.SetActive(false);
        }
    }

    public void HideAll()
    {
        // Hides every plan without touching the saved progression.
        for (var i = 0; i < BuyPlan.Length; i++)
            BuyPlan[i].gameObject.SetActive(false);
    }
}
