using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An on/off switch whose text shows its value. A click on its button flips the value; every
/// change, also one made by SetValue, is reported through ToggleValueChangedEvent.
/// </summary>
public class AnimatedTextToggle : MonoBehaviour
{
    public delegate void ToggleValueChanged(bool isOn);

    public event ToggleValueChanged ToggleValueChangedEvent;

    [SerializeField] private Button toggleButton;
    [SerializeField] private Text valueText;

    private bool isOn;

    void Awake()
    {
        toggleButton.onClick.AddListener(OnToggleButtonClicked);
    }

    public void SetValue(bool isOn)
    {
        this.isOn = isOn;
        valueText.text = isOn ? "ON" : "OFF";
        if (ToggleValueChangedEvent != null)
        {
            ToggleValueChangedEvent(isOn);
        }
    }

    private void OnToggleButtonClicked()
    {
        SetValue(!isOn);
    }
}
