/*
 * Keeps an on/off table of which save types are written, a progression counter stored in
 * PlayerPrefs, and the purchase objects found at startup. Awake builds the table from the
 * serialized list, hooks every active SaveInPrefs so a reported load flushes PlayerPrefs, and
 * collects BuyObject components from active objects in all scenes. Each new Awake replaces the
 * static instance but carries over the earlier instance's progression key.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public partial class SaveController : MonoBehaviour {
    [SerializeField] private SaveDict[] _saveControllsList;
    private Dictionary<SaveType, bool> _saveControlls;
    public static SaveController instance;
    private List<SaveInPrefs> _savesInPrefs = new List<SaveInPrefs>();
    private List<BuyObject> _buys = new List<BuyObject>();
    private string _progressionName;

    void Awake() {
        // A later controller copies the earlier key, so every controller reads and writes the same
        // progression entry.
        _progressionName = instance != null ? instance._progressionName : $"{Application.companyName}.{Application.productName}.Main";
        instance = this;
        _saveControlls = new Dictionary<SaveType, bool>();
        FillDictionary();
        FindAllSaves();
        SearchAllActiveBuys();
    }

    private void FillDictionary() {
        foreach (var save in _saveControllsList) {
            // With duplicate types, the first entry wins and later ones are ignored.
            if (!_saveControlls.ContainsKey(save.type)) {
                _saveControlls.Add(save.type, save.save);
            }
        }
    }

    private void FindAllSaves() {
        _savesInPrefs.AddRange(FindObjectsOfType<SaveInPrefs>(false));
        _savesInPrefs.ForEach(o => o.OnLoad += Save);
    }

    private void FindAllSaves(bool inActive) {
        _savesInPrefs.AddRange(FindObjectsOfType<SaveInPrefs>(inActive));
        _savesInPrefs.ForEach(o => o.OnLoad += Save);
    }

    public void ResetSavedData() {
        // This switches saving off for each listed type rather than deleting stored keys; only the
        // progression value is reset, to 0, before flushing.
        foreach (SaveType saveType in System.Enum.GetValues(typeof(SaveType))) {
            ResetSavedData(saveType);
        }
        SetProgression(0);
        PlayerPrefs.Save();
    }

    public void ResetSavedData(SaveType type) {
        if (_saveControlls.ContainsKey(type))
            _saveControlls[type] = false;
    }

    public bool NeedToSave(SaveType type) {
        if (_saveControlls.ContainsKey(type))
            return _saveControlls[type];
        // Types absent from the list are never saved (default false).
        return default;
    }

    private void SearchAllActiveBuys() {
        var objs = SceneManager.instance.GetActiveObjectFromAllScenes();
        foreach (var obj in objs) {
            if (obj.TryGetComponent(out BuyObject buyObject))
                _buys.Add(buyObject);
        }
    }

    public void UnlockBuys() {
        foreach (var buy in _buys) {
            buy.enableDuration = 0;
            buy.BuyIfCan();
        }
    }

    public void LockBuys() {
        foreach (var buy in _buys) {
            buy._isBought = false;
            // A zero-duration tween sets both scales to one without animating.
            buy.canvasScaler.transform.DOScale(Vector3.one, 0);
            buy._gameObject.transform.DOScale(Vector3.one, 0);
        }

        PlayerPrefs.Save();
    }

    private void Save() {
        PlayerPrefs.Save();
    }

    public void SetProgression(int num) {
        PlayerPrefs.SetInt(_progressionName, num);
    }

    public int GetProgression() {
        return PlayerPrefs.GetInt(_progressionName, 0);
    }

    [System.Serializable]
    private struct SaveDict {
        public SaveType type;
        public bool save;
    }
}
