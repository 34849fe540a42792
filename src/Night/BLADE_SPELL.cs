/*
 * Lists six blade spell kinds, numbered 0 through 5 from FIRE.
 */
using UnityEngine;
using Talribex;
using Talribex.Script;
using Talribex.UnitAttrib;


namespace Night
{
	public enum BLADE_SPELL {
		FIRE=0,
		ICE,
		LIGHT,
		LIGHTNING,
		TIME,
		MAGIC
	}
}
