/*
 * Runs a hidden four-digit touch code in which each digit is the number of taps to make in one
 * screen corner, taken in the order top-left, top-right, bottom-right, bottom-left. Check or
 * CheckTouch must be called repeatedly, once per frame, because each call handles at most one
 * touch change for the current digit. m_correctDigits counts the digits completed so far and
 * selects the corner to check. A tap outside the expected corner restarts the whole code.
 */
using UnityEngine;

public class GUIDebugCode
{
    private int[] m_digits;
    private int m_correctDigits = 0;
    /// <summary>
    /// Taps counted so far toward the digit at index m_correctDigits.
    /// </summary>
    private int m_currTouchCount = 0;
    /// <summary>
    /// Makes a held finger count as one tap; it is cleared once no touches remain.
    /// </summary>
    private bool m_isTouchDown = false;

    public GUIDebugCode(int digit1, int digit2, int digit3, int digit4)
    {
        this.m_digits = new int[4];
        this.m_digits[0] = digit1;
        this.m_digits[1] = digit2;
        this.m_digits[2] = digit3;
        this.m_digits[3] = digit4;
    }

    public void Reset()
    {
        this.m_correctDigits = 0;
        this.m_currTouchCount = 0;
    }

    public override string ToString()
    {
        return m_digits[0] + "*" + m_digits[1] + "*" + m_digits[2] + "*" + m_digits[3];
    }

    public bool Check()
    {
        bool success = false;

        success |= this.CheckTouch();

        return success;
    }

    public bool CheckTouch()
    {
        // Success is reported on the call after the last digit completes, and the progress is then
        // cleared.
        if (m_correctDigits == m_digits.Length)
        {
            this.Reset();
            return true;
        }

        for (int i = 0; i < m_digits.Length; i++)
        {
            // Only the digit at the current progress index is handled, so one call advances at
            // most one digit.
            if (m_correctDigits == i)
            {
                Rect rect;
                // Each corner region is 20% of the screen width and height.
                switch (i)
                {
                    case 0:
                        rect = new Rect(0f, 0, Screen.width * 0.2f, Screen.height * 0.2f);
                        break;
                    case 1:
                        rect = new Rect(Screen.width * 0.8f, 0, Screen.width * 0.2f, Screen.height * 0.2f);
                        break;
                    case 2:
                        rect = new Rect(Screen.width * 0.8f, Screen.height * 0.8f, Screen.width * 0.2f, Screen.height * 0.2f);
                        break;
                    default:
                        rect = new Rect(0f, Screen.height * 0.8f, Screen.width * 0.2f, Screen.height * 0.2f);
                        break;
                }

                if (this.checkRect(rect, m_digits[i], i + 1))
                {
                    return false;
                }
            }
        }

        return false;
    }

    private bool checkRect(Rect rect, int targetDigit, int nextDigitIndexToCheck)
    {
        // A zero digit needs no taps and is passed on the next call, so code 2,0,1,3 needs two
        // taps in the first corner, one in the third and three in the fourth.
        if (targetDigit == 0)
        {
            m_correctDigits = nextDigitIndexToCheck;
            m_currTouchCount = 0;
            return true;
        }

        if (Input.touches.Length > 0 && !this.m_isTouchDown)
        {
            if (UtilityMobile.IsTouchInArea(rect))
            {
                m_currTouchCount++;
                this.m_isTouchDown = true;

                if (m_currTouchCount == targetDigit)
                {
                    Debug.Log(ToString() + " " + this.m_correctDigits);
                    m_correctDigits = nextDigitIndexToCheck;
                    m_currTouchCount = 0;

                    return true;
                }
            }
            else
            {
                // Any tap outside the expected corner drops all progress back to the first digit.
                m_correctDigits = 0;
                m_currTouchCount = 0;
                this.m_isTouchDown = false;
            }
        }
        else if (Input.touches.Length == 0)
        {
            this.m_isTouchDown = false;
        }

        return false;
    }
}
