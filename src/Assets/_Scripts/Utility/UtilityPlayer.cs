/*
 * Builds player models from resources: it loads the prefab, moves all of its active transforms to
 * the ignore-raycast layer, and may attach a blob shadow. The ghost variant picks the model from
 * the stored character ID. It then points the main camera's CameraFollow at the model's hips bone
 * in replay cinematic state.
 */
using System;
using UnityEngine;

public static class UtilityPlayer
{
    public static GameObject InstantiatePlayerGhost()
    {
        String wModelResourcesPath = DatabaseHelper.GetModelResourcePath(DB.GetInt(DBVars.CharacterID));
        GameObject wPlayerGhostGo = InstantiatePlayerModel(wModelResourcesPath, GUIMySettings.Quality);

        CameraFollow wCameraFollow = Camera.main.GetComponent<CameraFollow>();
        wCameraFollow.target = PlayerAnimationHelper.GetHipsBone(wPlayerGhostGo);
        wCameraFollow.cameraState = CameraFollow.State.ReplayCinematic;

        return wPlayerGhostGo;
    }

    public static GameObject InstantiatePlayerModel(String pModelResourcePath, int pMaterialQuality)
    {
        return InstantiatePlayerModel(pModelResourcePath, pMaterialQuality, false);
    }

    public static GameObject InstantiatePlayerModel(String pModelResourcePath, int pMaterialQuality, bool pDisableBlobShadow)
    {
        // A negative quality forces the prefab quality loader to level 0 for this one Instantiate,
        // and resets it to -1 right after.
        if(pMaterialQuality < 0) // character selector
        {
            // always load low quality => improves memory
            QL_QualityLoader.QL_PrefabQualityLoader.CustomQualityLevel = 0;
        }
        GameObject wPlayerGo = (GameObject)MonoBehaviour.Instantiate(Resources.Load(pModelResourcePath));
        if(pMaterialQuality < 0) // character selector
        {
            QL_QualityLoader.QL_PrefabQualityLoader.CustomQualityLevel = -1;
        }
        
        // disable raycasting
        int wLayerID = MyConst.Layers.IGNORE_RAYCAST;
        // GetComponentsInChildren includes the root itself, so the whole active model changes
        // layer.
        foreach (Transform wTransform in wPlayerGo.GetComponentsInChildren<Transform>())
        {
            wTransform.gameObject.layer = wLayerID;
        }
        // Only exactly -1 skips the shadow. Another negative value such as -2 still gets the
        // low-level load above and a blob shadow.
        if (pMaterialQuality != -1 && !pDisableBlobShadow)
        {
            GameObject wBlobShadow = UtilityQuality.HandleBlobShadow(wPlayerGo.transform);
            if (wBlobShadow != null)
            {
                // as we have a scaled model, moving can transform the blob shadow as well
                // prevent this, by freezing it
                wBlobShadow.AddComponent<FreezeLocalPosition>();
            }
        }

        return wPlayerGo;
    }

    public static GameObject InstantiatePedestrianModel(string pGeneratorConfig)
    {
        Debug.LogWarning("TODO: remove all pedestrian code");
        return null;
    }
    
    
}
