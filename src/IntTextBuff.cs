/*
 * Caches the text of an int so ToString runs only when the value changes; being a struct, it must
 * be updated in place, not through a copy.
 */
using System;

public struct IntTextBuff {
    static public IntTextBuff NULL = new IntTextBuff(INVALD_VALUE);
    const int INVALD_VALUE = -12344321;
    int curValue;
    string str;

    /// <summary>
    /// str starts empty, so set with the same initValue returns an empty string.
    /// </summary>
    public IntTextBuff(int initValue) {
        curValue = initValue;
        str  = "";
    }

    public Boolean update(int value, ref String _str) {
        if (curValue != value) {
            curValue = value;
            str  = curValue.ToString();
            _str = str;
            return true;
        }

        return false;
    }

    public String set(int value) {
        if (curValue != value) {
            curValue = value;
            str  = curValue.ToString();
        }

        return str;
    }
}
