/*
 * A rolling digit wheel made of two texts: the first shows the next digit above, the second the
 * current one. A fractional position slides both down so the next digit rolls into view.
 */
using UnityEngine;
using UnityEngine.UI;

public class OdometrDigit : MonoBehaviour
{
    public RectTransform[] digitRectArr;
    public Text[] digitTextArr;
    public float digitSize = 22;
    public bool isFistDigit;
    public bool isSnapDigit;

    int digitValue;
    float digitPos;

    //Because 7 allocs more GC memory than gameplay
    string[] int2str = new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

    void Start()
    {
        SetCurrentDigit(0);
    }

    public void SetDigitValue(float newValue)
    {
        int digit = Mathf.FloorToInt(newValue);
        float newPos = newValue - digit;

        // Texts are rebuilt only when the whole part changes. Values above 9 wrap, so 125 shows 5
        // with 6 above.
        if (digitValue != digit)
        {
            SetCurrentDigit(digit);
        }
        SetTextPositions(newPos);
    }

    public void SetEndValue(float newValue)
    {
        int digit = Mathf.FloorToInt(newValue);
        SetCurrentDigit(digit);
        // Puts the wheel at rest, with the upper text one digitSize up and the lower at 0.
        for (int i = 0; i < 2; i++)
        {
            digitRectArr[i].anchoredPosition = new Vector2(0, digitSize - (i * digitSize));
        }
    }

    void SetTextPositions(float newDigitPos)
    {
        if(isFistDigit)
        {
            SmoothTextPosition(newDigitPos);
        }
        else
        {
            SnapTextPosition(newDigitPos);
        }
    }

    void SnapTextPosition(float newDigitPos)
    {
        // Non-first digits hold still until the fraction passes 0.9, then roll over the last
        // tenth: 0.95 maps to about 0.55 and 1.0 to 1.0.
        newDigitPos = (newDigitPos > 0.9f) ? (newDigitPos - 0.89f) * (10 / 1.1f) : 0;
        for (int i = 0; i < 2; i++)
        {
            // With digitSize 22 and position 0.5, the upper text sits at 11 and the lower at -11.
            digitRectArr[i].anchoredPosition = new Vector2(0, -(newDigitPos * digitSize + digitSize * (i - 1)));
        }
    }

    void SmoothTextPosition(float newDigitPos)
    {
        for (int i = 0; i < 2; i++)
        {
            digitRectArr[i].anchoredPosition = new Vector2(0, -(newDigitPos * digitSize + digitSize * (i - 1)));
        }
    }

    void SetCurrentDigit(int newDigit)
    {
        digitValue = newDigit;
        int value;
        for(int i = 0; i < 2; i++)
        {
            value = (digitValue - i + 1) % 10;
            // Only a negative digit gives -1 here; -1 puts 0 above and 9 below.
            digitTextArr[i].text = (value == -1) ? "9" : int2str[value];
        }
    }
}
