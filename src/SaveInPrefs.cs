using System;
using NaughtyAttributes;
using UnityEngine;

public class SaveInPrefs : MonoBehaviour {
    [Header("Save")]
    [SerializeField] public SaveType _saveType;
    [SerializeField] public string parameter;
    public event Action OnLoad;

    private void Awake() {
    }

    public void InitSave() {
    }

    public virtual void Save() { }

    public virtual void Save(int count) { }

    public virtual bool Load() {
        return false;
    }

    public virtual bool Load(out int count, int defaulValue) {
        count = 0;
        return false;
    }

    public virtual void LoadSuccses() { }

    public void ClearSave() {
        InitSave();
        // Deletes both key forms: one built from the object name, the other from the parent name
        // plus sibling index.
        PlayerPrefs.DeleteKey(_saveType + SceneManager.instance.GetActiveScene().name + gameObject.name + "." + parameter);
        // Throws if the object has no parent, so root objects need care.
        PlayerPrefs.DeleteKey(_saveType + SceneManager.instance.GetActiveScene().name + transform.parent.gameObject.name + gameObject.transform.GetSiblingIndex() + "." + parameter);
    }
}
