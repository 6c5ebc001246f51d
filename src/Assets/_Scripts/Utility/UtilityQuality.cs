/*
 * Applies the chosen quality setting to the loaded scene. HandleQuality is a coroutine that clears
 * cached materials and can blank the main camera. It adjusts the camera for quality other than 2,
 * switches the engine quality level, and runs HandleQualityForGameObject on every root object.
 * Between frames it publishes progress and a message in static fields. HandleBlobShadow adds a
 * projector shadow to models when real shadows are not in use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class UtilityQuality
{
    public static float s_currentLoadingProgress = 0;
    public static string s_currentLoadingMessage = string.Empty;

    /// <summary>
    /// Materials held here are destroyed, and the cache emptied, at the start of each HandleQuality
    /// run.
    /// </summary>
    private static Dictionary<Material, Material> s_cachedMats = new Dictionary<Material, Material>();

    public static GameObject HandleBlobShadow(Transform pObjectTransform)
    {
        // A blob shadow is made for any quality other than 2; at quality 2 only when shadows are
        // turned off. Otherwise null is returned.
        if (GUIMySettings.Quality != 2 || !GUIMySettings.IsShadowsEnabled)
        {
            GameObject wBlobShadowPrefab = (GameObject)Resources.Load("Prefabs/PlayerBlobShadow");
            GameObject wBlobShadow = (GameObject)GameObject.Instantiate(wBlobShadowPrefab);

            wBlobShadow.transform.parent = pObjectTransform;
            // Setting the parent keeps the world pose, so the prefab's local offset, rotation and
            // scale are applied again against the new parent.
            wBlobShadow.transform.localPosition = wBlobShadowPrefab.transform.localPosition;
            wBlobShadow.transform.localRotation = wBlobShadowPrefab.transform.localRotation;
            wBlobShadow.transform.localScale = wBlobShadowPrefab.transform.localScale;

            PlayerModelData wPlayerModelData = pObjectTransform.GetComponentInChildren<PlayerModelData>();
            if (wPlayerModelData != null)
            {
                wBlobShadow.transform.localPosition += Vector3.up * wPlayerModelData.BlobShadowYOffset;
                if (wPlayerModelData.BlobShadowScale != 1f)
                {
                    // The model's scale widens the projector angle; for example, a field of view
                    // of 30 with scale 1.5 becomes 45.
                    wBlobShadow.GetComponent<Projector>().fieldOfView *= wPlayerModelData.BlobShadowScale;
                }
            }
            return wBlobShadow;
        }
        return null;
    }

    public static IEnumerator HandleQuality(bool p_disableCamera)
    {
        s_currentLoadingProgress = 0;
        foreach (Material wMat in s_cachedMats.Values)
        {
            if (wMat != null)
            {
                GameObject.Destroy(wMat);
            }
        }
        s_cachedMats.Clear();

        int originalCullingMask = Camera.main.cullingMask;
        if (p_disableCamera)
        {
            // A culling mask of 0 renders no layers while the scene is changed; the saved mask is
            // restored at the end.
            Camera.main.cullingMask = 0;
        }

        // set some progress steps to trick the user a second progress bar moving so it doesn't seems like the game froze
        s_currentLoadingProgress = 0.15f;
        s_currentLoadingMessage = "\n\nLOADING...\n15%\n";
        // Each yield lets a frame finish so the progress values can be drawn before the next step.
        yield return new WaitForEndOfFrame();

        if (GUIMySettings.Quality != 2)
        {
            setLowQualityCamera();
        }

        s_currentLoadingProgress = 0.35f;
        s_currentLoadingMessage = "\n\nLOADING...\n35%\n";
        yield return new WaitForEndOfFrame();

        if (GUIMySettings.Quality != QualitySettings.GetQualityLevel())
        {
            QualitySettings.SetQualityLevel(GUIMySettings.Quality);
        }

        s_currentLoadingProgress = 0.7f;
        s_currentLoadingMessage = "\n\nLOADING...\n50%\n";
        yield return new WaitForEndOfFrame();
        
        // engine is static so find the first tranform where parent = null
        // find using transform because gameobject contains no find by parent function
        foreach (Transform wTransform in GameObject.FindObjectsOfType(typeof(Transform)))
        {
            // Only root transforms are passed on, since each call gathers lights from the object's
            // children itself.
            if (wTransform.parent == null)
            {
                HandleQualityForGameObject(wTransform.gameObject);
            }
        }

        s_currentLoadingProgress = 1;
        s_currentLoadingMessage = string.Empty;

        if (p_disableCamera)
        {
            Camera.main.cullingMask = originalCullingMask;
        }
    }

    private static void setLowQualityCamera()
    {
        if (Camera.main != null)
        {
            if (GUIMySettings.Quality == GameQualityType.LOW)
            {
                if (Application.loadedLevelName != "LevelEditor")
                {
                    // Caps the far plane at 250 without raising a shorter one; the level editor
                    // keeps its own distance.
                    Camera.main.farClipPlane = Mathf.Min(250, Camera.main.farClipPlane);
                }
                Camera.main.clearFlags = CameraClearFlags.Color;

                // Density and mode are set only when fog was off, so a scene's own fog setup keeps
                // them; colour and distances are always overwritten.
                if (!RenderSettings.fog)
                {
                    RenderSettings.fog = true;
                    RenderSettings.fogDensity = 0.0075f;
                    RenderSettings.fogMode = FogMode.ExponentialSquared;
                }
                RenderSettings.fogColor = Camera.main.backgroundColor;
                RenderSettings.fogEndDistance = Camera.main.farClipPlane;
                // Fog fades over the last 85 units of view. A far plane of 250 gives fog from 165
                // to 250, and a far plane under 85 starts it at 0.
                RenderSettings.fogStartDistance = Mathf.Max(0, RenderSettings.fogEndDistance - 85); // 85m to make between on and off smooth transition

                Camera.main.renderingPath = RenderingPath.VertexLit;
            }
            else if (GUIMySettings.Quality == 1)
            {
                if (Application.loadedLevelName != "LevelEditor")
                {
                    Camera.main.farClipPlane = Mathf.Min(350, Camera.main.farClipPlane);
                }
            }
        }
    }

    public static void HandleQualityForGameObject(GameObject pObject)
    {
        if (GUIMySettings.Quality == GameQualityType.LOW)
        {
            // Covers the object and its active children. Directional lights lose shadows and keep
            // only the Terrain layer; any other light is removed.
            Light[] wLights = pObject.GetComponentsInChildren<Light>();
            foreach (Light wLight in wLights)
            {
                if (wLight.type == LightType.Directional)
                {
                    wLight.shadows = LightShadows.None;
                    wLight.cullingMask = LayerMask.GetMask("Terrain");
                }
                else
                {
                    GameObject.Destroy(wLight);
                }
            }

            // Terrain is looked for on the passed object only, not on its children.
            if (pObject.GetComponent<Terrain>() != null)
            {
                Terrain wTerrain = pObject.GetComponent<Terrain>();
                wTerrain.heightmapPixelError = 200;
                wTerrain.basemapDistance = 50;
                if (Camera.main != null)
                {
                    wTerrain.treeDistance = Mathf.Min(wTerrain.treeDistance, Camera.main.farClipPlane * 0.6f);
                }
                wTerrain.treeBillboardDistance = 0;

                wTerrain.detailObjectDistance = 0;
                wTerrain.detailObjectDensity = 0;
            }
        }
        else if (GUIMySettings.Quality == 1)
        {
            Light[] wLights = pObject.GetComponentsInChildren<Light>();
            foreach (Light wLight in wLights)
            {
                wLight.shadows = LightShadows.None;
            }
            if (pObject.GetComponent<Terrain>() != null)
            {
                Terrain wTerrain = pObject.GetComponent<Terrain>();
                // These scale the terrain's current values, so a second call on the same terrain
                // scales them again. Example with a far plane of 350: tree distance is capped at
                // 245, billboards start at 122.5, and a full LOD count of 50 becomes 7 after the
                // int cast.
                wTerrain.heightmapPixelError = wTerrain.heightmapPixelError * 5;
                wTerrain.basemapDistance = wTerrain.basemapDistance * 0.3f;
                if (Camera.main != null)
                {
                    wTerrain.treeDistance = Mathf.Min(wTerrain.treeDistance, Camera.main.farClipPlane * 0.7f);
                }
                wTerrain.treeBillboardDistance = wTerrain.treeDistance * 0.5f;
                wTerrain.detailObjectDistance = Mathf.Min(wTerrain.detailObjectDistance, wTerrain.treeDistance * 0.5f);
                wTerrain.treeMaximumFullLODCount = (int)(wTerrain.treeMaximumFullLODCount * 0.15f);
                wTerrain.detailObjectDensity = 0;
            }
        }
        else if (GUIMySettings.Quality == 2)
        {
            // At quality 2, lights keep their shadows only while the shadow option is on.
            if (!GUIMySettings.IsShadowsEnabled)
            {
                Light[] wLights = pObject.GetComponentsInChildren<Light>();
                foreach (Light wLight in wLights)
                {
                    wLight.shadows = LightShadows.None;
                }
            }
            if (pObject.GetComponent<Terrain>() != null)
            {
                Terrain wTerrain = pObject.GetComponent<Terrain>();
                wTerrain.heightmapPixelError = wTerrain.heightmapPixelError * 2;
                wTerrain.basemapDistance = wTerrain.basemapDistance * 0.6f;
                wTerrain.treeBillboardDistance = wTerrain.treeDistance * 0.75f;
                wTerrain.detailObjectDistance = 0;
                wTerrain.treeMaximumFullLODCount = (int)(wTerrain.treeMaximumFullLODCount * 0.25f);
                wTerrain.detailObjectDensity = 0;
            }
        }
    }
}
