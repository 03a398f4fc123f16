/*
 * Spreads a number across child digit wheels, with the first child in hierarchy order showing the
 * units place. With three digits, 125 gives the last child 1.25, the middle 12.5 and the first
 * 125; each digit uses only its last place and the fraction.
 */
using UnityEngine;

public class Odometr : MonoBehaviour
{
    OdometrDigit[] digitArr;

    void Awake()
    {
        digitArr = GetComponentsInChildren<OdometrDigit>(true);
    }

    public void SetValue(float newValue)
    {
        int size = digitArr.Length;
        float value = newValue / Mathf.Pow(10, size - 1);
        for (int i = 1; i <= size; i++)
        {
            digitArr[size - i].SetDigitValue(value);
            value *= 10;
        }
    }

    public void SetEndValue(float newValue)
    {
        int size = digitArr.Length;
        float value = newValue / Mathf.Pow(10, size - 1);
        for (int i = 1; i <= size; i++)
        {
            digitArr[size - i].SetEndValue(value);
            value *= 10;
        }
    }
}
