/*
 * Enumerates languages; COUNT equals eight, the number of real entries.
 */
using UnityEngine;
using Talribex;

namespace Talribex.Text
{
	public enum Language {
		TRAD_CHINESE,
		ENGLISH,
		JAPAN,
		KOREAN,
		BRAZIL_PORTUGUESE,
		GERMAN,
		RUSSIAN,
		SIMP_CHINESE,
		COUNT
	};
}
