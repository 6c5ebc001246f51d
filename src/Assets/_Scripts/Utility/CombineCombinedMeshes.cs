/*
 * Sorts every object tagged "Combined" under the first bounding volume whose box fully holds its
 * renderer bounds, renames the leftovers with a leading "_", and then adds CombineChildMeshes to
 * each volume. With no volumes set it only logs an error.
 */
using UnityEngine;

public class CombineCombinedMeshes : MonoBehaviour {

    public GameObject[] BoundingVolumes = new GameObject[0];

	// Use this for initialization
	void Start ()
    {
        if (BoundingVolumes.Length == 0)
        {
            Debug.LogError("No BoundingVolumes specified!");
            return;
        }
        GameObject[] wBuildings = GameObject.FindGameObjectsWithTag("Combined");
        Bounds[] wBounds = new Bounds[BoundingVolumes.Length];
        for (int i = 0; i < wBounds.Length; i++)
        {
            // Each box is centred on the volume's position and sized by its local scale, so a
            // volume at the origin with scale (100,50,100) spans x and z from -50 to 50.
            wBounds[i] = new Bounds(BoundingVolumes[i].transform.position, BoundingVolumes[i].transform.localScale);
        }
	
        for (int iBuild = 0; iBuild < wBuildings.Length; iBuild++)
        {
            for (int iBounds = 0; iBounds < wBounds.Length; iBounds++)
            {
                Renderer wRenderer = wBuildings[iBuild].GetComponent<Renderer>();

                if ((wBounds[iBounds].Contains(wRenderer.bounds.min)) && (wBounds[iBounds].Contains(wRenderer.bounds.max)))
                { 
                    wRenderer.gameObject.transform.parent = BoundingVolumes[iBounds].transform;
                    // Nulling the slot marks the building as placed, so the rename below skips it.
                    // Volumes get their component only after all reparenting is done.
                    wBuildings[iBuild] = null;
                    break;
                }
            }
            if (wBuildings[iBuild] != null)
            {
                wBuildings[iBuild].name = "_" + wBuildings[iBuild].name;
            }
        }

        for (int i = 0; i < wBounds.Length; i++)
        {
            BoundingVolumes[i].AddComponent<CombineChildMeshes>();
        }
	}	
}
