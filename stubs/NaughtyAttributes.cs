// Stand-in for NaughtyAttributes: the inspector button attribute (editor-only, so it only marks the method).
using System;

namespace NaughtyAttributes
{
    public enum EButtonEnableMode { Always }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string text = null, EButtonEnableMode enabledMode = EButtonEnableMode.Always) { }
    }
}
