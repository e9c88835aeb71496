/*
 * Holds the terrain kind of one ground type and the two colours used for its dirt particles. The
 * asset can be created from the editor, and both colours stay white unless set.
 */
using UnityEngine;

namespace zenvelin.sbr2
{
	[CreateAssetMenu(menuName = "ScriptableObjects/GroundMaterialProperties", fileName = "GroundMaterialProps", order = 2)]
	public class GroundMaterialProperties : ScriptableObject
    {
		public TerrainType TerrainType;

		public Color DirtParticleColor1 = Color.white;
		public Color DirtParticleColor2 = Color.white;
    }
}
