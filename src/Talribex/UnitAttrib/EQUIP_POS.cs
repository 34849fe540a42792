

/*
 * Enumerates equipment slots 0 to 11; COUNT equals twelve, the slot total.
 */
namespace Talribex.UnitAttrib
{
	public enum EQUIP_POS
	{
		WEAPON_1=0,
		_WEAPON_2,
		_WEAPON_3,
		HELMET,
		MASK,
		CLOTH,
		GLOVES,
		BOOTS,
		RING_0,
		_RING_1,
		_RING_2,
		_RING_3,
		COUNT
	}
}
