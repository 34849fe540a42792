/*
 * Loads a tab-separated text table once from a BinReader and answers cell lookups, either by
 * zero-based column and row or by names like "B3". The constructor splits the text on '\n' into
 * rows and each row on '\t' into cells, and every getter reads that array. The name-based getters
 * all turn the name into indices the same way: the first character minus 'A' gives the column, and
 * the rest, parsed as an integer minus one, gives the row. The name must therefore be one
 * uppercase letter followed by digits, because the row is parsed before any check. Out-of-range
 * cells are logged and answered with a fallback ("?", ELEMENT.NULL or 0).
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ExcelTable {
    /// <summary>
    /// Rows can have different lengths, and a cell may keep a trailing '\r' from CRLF line endings
    /// because only '\n' is split on.
    /// </summary>
    private string[][] vvStr;
    public ExcelTable ( Talribex.IO.BinReader io) {
        string[] vStr = io.readAllString().Split('\n');

        vvStr = new string[vStr.Length][];
        for ( int i = 0 ; i < vStr.Length ; i++ ) {
            vvStr[i] = vStr[i].Split('\t');
        }
    }
    /// <summary>
    /// Returns null instead of throwing when yOffset or xOffset is past the end of the table or
    /// row.
    /// </summary>
    public string getString ( int xOffset , int yOffset) {
        if ( yOffset >= vvStr.Length ) {
            return null;
        }
        if (xOffset >= vvStr[yOffset].Length) {
            return null;
        }
        string str = vvStr[yOffset][xOffset];
        // Strips every trailing '\r', so "abc\r\r" becomes "abc", and stops on an empty string.
        while ( str.Length > 0)
        {
            if (str[str.Length - 1] == '\r') {
                str = str.Substring(0, str.Length - 1);
                continue;
            }
            break;
        }
        return str;
    }
    /// <summary>
    /// Example: "C2" gives x = 'C' - 'A' = 2 and y = 2 - 1 = 1, which is the third cell of the
    /// second row. Unlike the index overload, the raw cell is returned with any trailing '\r' kept.
    /// </summary>
    public string getString ( string cellName) {
        int y = Parse.Int(cellName.Substring(1)) - 1;
        int x = cellName[0] - 'A';
        if (y < 0) {
            Debug.Log("Error formula 0: " + cellName);
            return "?";
        }
        if (y >= vvStr.Length) {
            Debug.Log("Error formula 1: " + cellName);
            return "?";
        }
        if (x < 0) {
            Debug.Log("Error formula 2: " + cellName);
            return "?";
        }
        if (x > vvStr[y].Length) {
            Debug.Log("Error formula 3: " + cellName);
            return "?";
        }
        // Any indexing failure that gets past the checks above is logged as case 4 and answered
        // with "?".
        try {
            return vvStr[y][x];
        } catch {
            Debug.Log("Error formula : 4" + cellName);
            return "?";
        }
    }
    /// <summary>
    /// Matches the cleaned cell text against the first seven entries of
    /// Night.ItemNight.vElementName and casts the matching index to ELEMENT, so enum values 0 to 6
    /// must follow that array's order. Text with no match yields ELEMENT.NULL.
    /// </summary>
    public Night.ItemNight.ELEMENT getElement(string cellName) {
        int y = Parse.Int(cellName.Substring(1)) - 1;
        int x = cellName[0] - 'A';
        if (y < 0) {
            Debug.Log("Error formula 0: " + cellName);
            return Night.ItemNight.ELEMENT.NULL;
        }
        if (y >= vvStr.Length) {
            Debug.Log("Error formula 1: " + cellName);
            return Night.ItemNight.ELEMENT.NULL;
        }
        if (x < 0) {
            Debug.Log("Error formula 2: " + cellName);
            return Night.ItemNight.ELEMENT.NULL;
        }
        if (x > vvStr[y].Length) {
            Debug.Log("Error formula 3: " + cellName);
            return Night.ItemNight.ELEMENT.NULL;
        }
        try {
            string value = vvStr[y][x];
            // An empty cell makes value[-1] throw, and the catch below turns that into NULL.
            if ( value[value.Length-1] == '\r') {
                value = value.Remove(value.Length - 1);
            }
            Night.ItemNight.ELEMENT ret = Night.ItemNight.ELEMENT.NULL;
            for (int i = 0; i < 7; i++) {
                if (value == Night.ItemNight.vElementName[i]) {
                    ret = (Night.ItemNight.ELEMENT)i;
                    break;
                }
            }
            return ret;
        } catch {
            Debug.Log("Error formula : 4" + cellName);
            return Night.ItemNight.ELEMENT.NULL;
        }
    }
    /// <summary>
    /// Follows the same steps as getFloat. A trailing '%' divides by 100, so "25%" gives 0.25.
    /// </summary>
    public float getFloatInfo(string cellName) {
        int y = Parse.Int(cellName.Substring(1)) - 1;
        int x = cellName[0] - 'A';
        if (y < 0) {
            Debug.Log("Error formula 0: " + cellName);
            return 0;
        }
        if (y >= vvStr.Length) {
            Debug.Log("Error formula 1: " + cellName);
            return 0;
        }
        if (x < 0) {
            Debug.Log("Error formula 2: " + cellName);
            return 0;
        }
        if (x > vvStr[y].Length) {
            Debug.Log("Error formula 3: " + cellName);
            return 0;
        }
        try {
            float num = 0;
            string value = vvStr[y][x];
            if (value[value.Length - 1] == '\r') {
                value = value.Remove(value.Length - 1);
            }
            // Percent cells are parsed outside the inner try, so bad text such as "x%" reaches the
            // outer catch and is logged.
            if (value[value.Length - 1] == '%') {
                value = value.Substring(0, value.Length - 1);
                num = Parse.Float(value);
                return num / 100;
            }
            // Non-numeric text without '%' leaves num at 0 silently, with no log entry.
            try {
                num = Parse.Float(value);
            } catch {

            }
            return num;
        } catch {
            Debug.Log("Error formula : 4" + cellName);
            return 0;
        }
    }
    /// <summary>
    /// Drops one trailing '\r', turns "n%" into n/100 and returns 0 for text that won't parse. An
    /// empty cell throws on value[-1] and is logged as case 4.
    /// </summary>
    public float getFloat ( string cellName) {
        int y = Parse.Int(cellName.Substring(1)) - 1;
        int x = cellName[0] - 'A';
        if (y < 0) {
            Debug.Log("Error formula 0: " + cellName);
            return 0;
        }
        if (y >= vvStr.Length) {
            Debug.Log("Error formula 1: " + cellName);
            return 0;
        }
        if (x < 0) {
            Debug.Log("Error formula 2: " + cellName);
            return 0;
        }
        if (x > vvStr[y].Length) {
            Debug.Log("Error formula 3: " + cellName);
            return 0;
        }
        try {
            float num = 0;
            string value = vvStr[y][x];
            if (value[value.Length - 1] == '\r') {
                value = value.Remove(value.Length - 1);
            }
            if (value[value.Length-1]=='%') {
                value = value.Substring(0, value.Length - 1);
                num =  Parse.Float( value );
                return num/100;
            }
            try {
                num = Parse.Float( value );
            } catch {

            }
            return num;
        } catch {
            Debug.Log("Error formula : 4" + cellName);
            return 0;
        }
    }
    /// <summary>
    /// Parses the raw cell text as an integer, so a cell such as "12.5" or "25%" throws and is
    /// logged and returned as 0.
    /// </summary>
    public int getInt ( string cellName) {
        int y = Parse.Int(cellName.Substring(1)) - 1;
        int x = cellName[0] - 'A';
        if (y < 0) {
            Debug.Log("Error formula 0: " + cellName);
            return 0;
        }
        if (y >= vvStr.Length) {
            Debug.Log("Error formula 1: " + cellName);
            return 0;
        }
        if (x < 0) {
            Debug.Log("Error formula 2: " + cellName);
            return 0;
        }
        if (x > vvStr[y].Length) {
            Debug.Log("Error formula 3: " + cellName);
            return 0;
        }
        try {
            return Parse.Int(vvStr[y][x]);
        } catch {
            Debug.Log("Error formula : 4" + cellName);
            return 0;
        }
    }
}
