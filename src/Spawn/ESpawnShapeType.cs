/*
 * Numbers five spawn shape kinds from 0 to 4 in declaration order.
 */
using UnityEngine;

namespace Spawn
{
	public enum ESpawnShapeType
	{
		ESST_OTHER_OBJECT = 0,
		ESST_SCENE_OBIECT,
		ESST_CHESSBOARD_GRID,
		ESST_PARTICLE,
		ESST_AUDIO,
	}
}
