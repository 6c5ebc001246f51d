// Stand-in for the quality-loader asset's QL_PrefabQualityLoader (the asset is not available here).
using UnityEngine;

namespace QL_QualityLoader
{
	public class QL_PrefabQualityLoader : MonoBehaviour
	{
		private static int s_customQualityLevel = -1; // -1 = use the current quality settings
		public static int CustomQualityLevel
		{
			get { return s_customQualityLevel; }
			set { s_customQualityLevel = value; }
		}
	}
}
