/*
 * Both comparers order strings by character code, one position at a time: the first differing
 * character decides, and if one string is a prefix of the other, the shorter comes first. For
 * example, "ab" sorts before "abc" and "B" before "a". Equal strings return 0. DisplayInfoCompare
 * applies the same order to objControlName.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Talribex;

public class StrCompare : IComparer<string> {
	public int Compare( string strA , string strB ) {
		if( strA == strB ) {
			return 0;
		}

		int minLen = strA.Length;
		if( minLen > strB.Length ) {
			minLen = strB.Length;
		}
		for( int i = 0 ; i < minLen ; i ++ ) {
			if( strA[i] < strB[i] ) {
				return -1;
			} else if( strA[i] > strB[i] ) {
				return 1;
			}
		}

		if( strA.Length < strB.Length ) {
			return -1;
		} else {
			return 1;
		}
	}
}

public class DisplayInfoCompare : IComparer<DisplayInfo> {
	public int Compare( DisplayInfo infoA , DisplayInfo infoB) {
		string strA = infoA.objControlName;
		string strB = infoB.objControlName;
		if( strA == strB ) {
			return 0;
		}
		
		int minLen = strA.Length;
		if( minLen > strB.Length ) {
			minLen = strB.Length;
		}
		for( int i = 0 ; i < minLen ; i ++ ) {
			if( strA[i] < strB[i] ) {
				return -1;
			} else if( strA[i] > strB[i] ) {
				return 1;
			}
		}
		
		if( strA.Length < strB.Length ) {
			return -1;
		} else {
			return 1;
		}
	}
}
