using System;
using NaughtyAttributes;
using UnityEngine;

public class SaveInPrefs : MonoBehaviour {
    [Header("Save")]
    [SerializeField] public SaveType _saveType;
    [SerializeField] public string parameter;
    public event Action OnLoad;

    /// <summary>
    /// The remaining cost a purchase zone saved, or its current cost while none is saved.
    /// </summary>
    public int cost {
        get {
            Load(out var count, GetComponent<BuyObject>().cost);
            return count;
        }
    }

    // The key takes the parent's name and sibling index, or the object's own name at the root.
    private string Key => _saveType + SceneManager.instance.GetActiveScene().name
        + (transform.parent ? transform.parent.gameObject.name + transform.GetSiblingIndex() : gameObject.name) + "." + parameter;

    private void Awake() {
    }

    /// <summary>
    /// Reports through OnLoad that something is saved for this object.
    /// </summary>
    public void InitSave() {
        if (Load())
            LoadSuccses();
    }

    public virtual void Save() {
        WriteAllData();
    }

    public virtual void Save(int count) {
        SetData("", count);
    }

    /// <summary>
    /// A bought object keeps nothing left to pay, written out at once.
    /// </summary>
    public void SaveActivate() {
        Save(0);
        Save();
    }

    public virtual bool Load() {
        return Load(out _, 0);
    }

    public virtual bool Load(out int count, int defaulValue) {
        var data = GetData("");
        count = data ?? defaulValue;
        return data != null;
    }

    public virtual void LoadSuccses() {
        OnLoad?.Invoke();
    }

    /// <summary>
    /// Null while nothing is saved under name, or the SaveController keeps no saves of this type.
    /// </summary>
    public int? GetData(string name) {
        return SaveController.instance.NeedToSave(_saveType) && PlayerPrefs.HasKey(Key + name) ? PlayerPrefs.GetInt(Key + name) : null;
    }

    public void SetData(string name, int value) {
        if (SaveController.instance.NeedToSave(_saveType))
            PlayerPrefs.SetInt(Key + name, value);
    }

    public void WriteAllData() {
        PlayerPrefs.Save();
    }

    public void SetAchievement(string name) {
        PlayerPrefs.SetInt("Achievement." + name, 1);
    }

    public void ClearSave() {
        InitSave();
        // Deletes both key forms: one built from the object name, the other from the parent name
        // plus sibling index.
        PlayerPrefs.DeleteKey(_saveType + SceneManager.instance.GetActiveScene().name + gameObject.name + "." + parameter);
        PlayerPrefs.DeleteKey(_saveType + SceneManager.instance.GetActiveScene().name + transform.parent?.gameObject.name + gameObject.transform.GetSiblingIndex() + "." + parameter);
    }
}
