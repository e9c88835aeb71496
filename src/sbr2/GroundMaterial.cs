/*
 * Ties a scene object to a shared GroundMaterialProperties asset describing its ground.
 */
using UnityEngine;

namespace zenvelin.sbr2
{
	public class GroundMaterial : MonoBehaviour
	{
		public GroundMaterialProperties Properties;
	}
}
