/*
 * A static cache of level preview textures keyed by level name. Get fills it lazily from the icon
 * in the level's metadata, and AddToCache fills it directly. A null entry marks a level without an
 * icon, so later Get calls answer from the cache instead of reloading. RemoveFromCache and
 * DestroyAll destroy the cached textures as well as dropping the entries.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GUIMyLevelPreviewTextures {

    private static Dictionary<string, Texture2D> s_textures = new Dictionary<string, Texture2D>();


    public static void RemoveFromCache(string p_levelName) {
        var tex = GetCached(p_levelName);
        if (tex != null) {
            // The cache owns its textures, so removal destroys the Unity object rather than only
            // forgetting it.
            Object.Destroy(tex);
        }
        s_textures.Remove(p_levelName);
    }


    public static Texture2D GetCached(string p_levelName) {
        if (p_levelName != null) {
            Texture2D tex;
            s_textures.TryGetValue(p_levelName, out tex);
            return tex;
        }

        return null;
    }


    public static void AddToCache(string p_levelName, Texture2D p_levelPreviewTexture) {
        // Overwrites any existing entry without destroying the texture it replaces.
        s_textures[p_levelName] = p_levelPreviewTexture;
    }


    public static void Get(string p_levelName, bool p_isBuiltIn, System.Action<Texture2D> p_onTexLoaded) {
        Get(p_levelName, p_isBuiltIn, false, p_onTexLoaded);
    }


    public static void Get(string p_levelName, bool p_isBuiltIn, bool p_isSuppressNotFoundWarning, System.Action<Texture2D> p_onTexLoaded) {

        if (!string.IsNullOrEmpty(p_levelName)) {

            Texture2D tex;
            // A hit, including a cached null, calls back synchronously before Get returns.
            if (s_textures.TryGetValue(p_levelName, out tex)) {
                if (p_onTexLoaded != null) {
                    p_onTexLoaded(tex);
                }

                return;
            }

            // On a miss the callback may run later, and the entry may have been added meanwhile.
            // That is why both additions below check ContainsKey first.
            UtilityLevelSerialization.LoadLevelMetaOnly(p_levelName, p_isBuiltIn, p_isSuppressNotFoundWarning, true, delegate(LE_SaveLoad.LevelMetaData p_metaData) {

                Texture2D previewTex = null;
                if (p_metaData != null && p_metaData.Icon != null) {
                    previewTex = p_metaData.Icon;

                    //---Store, if not already contained (e.g. building the levels)
                    if (!s_textures.ContainsKey(p_levelName)) {
                        s_textures.Add(p_levelName, previewTex);
                    }
                }

                //---Don't try it again, save memory
                if (previewTex == null && !p_isSuppressNotFoundWarning && !s_textures.ContainsKey(p_levelName)) {
                    s_textures.Add(p_levelName, null);
                }

                if (p_onTexLoaded != null) {
                    p_onTexLoaded(previewTex);
                }
            });
            
        } else if (p_onTexLoaded != null) {
            // A null or empty name calls back with null and touches neither the cache nor the
            // loader.
            p_onTexLoaded(null);
        }
    }

    
    public static void DestroyAll() {
        foreach (var tex in s_textures.Values) {
            Object.Destroy(tex);
        }
        
        s_textures.Clear();
    }
}
