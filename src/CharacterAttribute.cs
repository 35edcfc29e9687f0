/*
 * An integer value kept within a maximum, with optional callbacks on each change. The constructor
 * clamps the value to 0..max. ChangeMaxValue keeps the maximum in 1..9999 and brings the value
 * back within the new maximum.
 */
using UnityEngine;
using UnityEngine.Events;

public class CharacterAttribute
{
    private int _Value;
    private int _MaxValue;

    public UnityAction<int> OnValueChange;
    public UnityAction<int> OnMaxValueChange;

    public CharacterAttribute(int maxValue = 0, int _value = 0, UnityAction<int> MaxValueChangeEvent = null, UnityAction<int> ValueChangeEvent = null)
    {
        _MaxValue = maxValue;
        _Value = Mathf.Clamp(_value, 0, maxValue);
        OnMaxValueChange = MaxValueChangeEvent;
        OnValueChange = ValueChangeEvent;
    }

    public int GetValue()
    {
        return _Value;
    }

    public int GetMaxValue()
    {
        return _MaxValue;
    }

    public void ChangeMaxValue(int value)
    {
        _MaxValue = Mathf.Clamp(_MaxValue + value, 1, 9999);
        if (OnMaxValueChange != null)
        {
            OnMaxValueChange(_MaxValue);
        }

        // For value 50 with the maximum cut to 40: ChangeValue(10) gives 60, which is clamped to
        // 40, and OnValueChange reports 40.
        if (_Value > _MaxValue)
        {
            ChangeValue(_Value - _MaxValue);
        }
    }

    public void ChangeValue(int value)
    {
        // A zero change returns early, so no callback fires.
        if (value == 0)
            return;

        _Value = Mathf.Clamp(_Value + value, 0, _MaxValue);
        if (OnValueChange != null)
        {
            OnValueChange(_Value);
        }
    }
}
