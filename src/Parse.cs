/*
 * Parses numbers with the invariant culture, so "1.5" reads the same under any device locale.
 * Invalid text throws.
 */
using System;
using System.Globalization;

public class Parse {
	public static Int64 Long (string str) {
		return Int64.Parse(str , CultureInfo.InvariantCulture);
	}
    public static int Int (string str) {
        return Int32.Parse(str , CultureInfo.InvariantCulture);
    }
    public static float Float ( string str ) {
        return float.Parse(str , CultureInfo.InvariantCulture);
    }
}
