/*
 * Throws a dagger whose thrower is always the current stage's main object, passing every other
 * argument to Dagger.init unchanged.
 */
using Talribex.Geometry;

namespace Night
{
	// 英雄丟出的連發飛刀: 同 Dagger, 由英雄 (關卡的主角) 丟出
	public class MultiDagger : Dagger
	{
		public void init(int _itemDmg, float _speed, int _atkHurtGate, float _dmgRate, Point fromPos, Point targetPos,
			string prefabName, string _hideGOName, string _explodePrefabName, int[] _vTargetType)
		{
			init(Game.theOne.curStage.getMainObj(), _itemDmg, _speed, _atkHurtGate, _dmgRate, fromPos, targetPos,
				prefabName, _hideGOName, _explodePrefabName, _vTargetType);
		}
	}
}
