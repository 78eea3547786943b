// Stand-in for the engine's UI package (UnityEngine.UI): graphics with a colour that can fade, images, and controls that raise their events.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        float _fromAlpha, _toAlpha, _fadeLength, _fadeLeft;
        bool _unscaled;

        // Fades the colour's alpha over the duration, a frame at a time.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            // This stub fades color.a; Unity fades the CanvasRenderer's alpha and leaves color as
            // it is.
            _fromAlpha = color.a; _toAlpha = alpha; _fadeLength = _fadeLeft = duration; _unscaled = ignoreTimeScale;
            if (duration <= 0) color.a = alpha;
        }

        void Update()
        {
            if (_fadeLeft <= 0) return;
            _fadeLeft -= _unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            color.a = _fadeLeft <= 0 ? _toAlpha : _fromAlpha + (_toAlpha - _fromAlpha) * (1 - _fadeLeft / _fadeLength);
        }
    }

    public class Image : Graphic
    {
        float _fillAmount = 1;
        public Sprite sprite;
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp(value, 0, 1); }
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour
    {
        float _maxValue = 1, _value;
        public float maxValue { get => _maxValue; set { _maxValue = value; this.value = _value; } }
        /// <summary>
        /// The lower bound is fixed at 0 here; Unity clamps to minValue.
        /// </summary>
        public float value { get => _value; set => _value = Mathf.Clamp(value, 0, _maxValue); }
    }

    public class Toggle : Behaviour
    {
        bool _isOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn { get => _isOn; set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); } }
    }
}
