/*
 * Merges the meshes of child renderers into one new object per material, so many pieces draw as a
 * few meshes. Start collects each child MeshFilter that has a MeshRenderer, groups its mesh and
 * world matrix by material, and then removes the renderer and filter from the child. A second pass
 * builds one "_CombMesh" object tagged "Combined" for each group. A child with several materials
 * is skipped with a warning and keeps its own rendering.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombineChildMeshes : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        Dictionary<Material, List<CombineInstance>> wCombines = new Dictionary<Material, List<CombineInstance>>();
        // Groups are looked up by material name, so materials that share a name are merged under
        // the first one seen.
        Dictionary<string, Material> matNames = new Dictionary<string, Material>();
        MeshFilter[] wFilters = GetComponentsInChildren<MeshFilter>();

        foreach (MeshFilter wFilter in wFilters)
        {
            GameObject wGO = wFilter.gameObject;
            MeshRenderer wRenderer = wGO.GetComponent<MeshRenderer>();
            if (wRenderer == null)
                continue;

            Material[] wMats = wRenderer.sharedMaterials;
            if (wMats.Length > 1)
            {
                Debug.LogWarning("CombineChildMeshes: could not combine mesh because it has multiple materials. " + wGO.name);
                continue;
            }
            Material wMat = wMats[0];
            

            if (!matNames.ContainsKey(wMat.name))
            {
                matNames.Add(wMat.name, wMat);
                wCombines.Add(wMat, new List<CombineInstance>());
            }
            CombineInstance wCombine = new CombineInstance();
            wCombine.mesh = wFilter.sharedMesh;
            // The world matrix bakes vertices in world space, which matches the new objects: they
            // have no parent and sit at the origin.
            wCombine.transform = wGO.transform.localToWorldMatrix;
            wCombines[matNames[wMat.name]].Add(wCombine);

			// Destroy object for design and level analysis purposes
			Object.Destroy(wRenderer);
			Object.Destroy(wGO.GetComponent<MeshFilter>());
		}

        foreach (KeyValuePair<Material, List<CombineInstance>> wCombine in wCombines)
        {
            GameObject wSubMesh = new GameObject("_CombMesh");
            wSubMesh.tag = "Combined";
            MeshFilter wMF = wSubMesh.AddComponent<MeshFilter>();
            MeshRenderer wMR = wSubMesh.AddComponent<MeshRenderer>();
            
            wMF.mesh = new Mesh();
            wMF.mesh.CombineMeshes(wCombine.Value.ToArray());

            wMR.sharedMaterial = wCombine.Key;
        }
	}
	
}
