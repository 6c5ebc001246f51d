// Stand-in for the mesh-trail asset's MT_MeshTrailRenderer (the asset is not available here; nothing is rendered).
using UnityEngine;

namespace MT_MeshTrail
{
	public class MT_MeshTrailRenderer : MonoBehaviour
	{
	}
}
