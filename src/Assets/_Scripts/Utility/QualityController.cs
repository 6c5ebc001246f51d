/*
 * On Awake, applies per-object quality rules chosen in the inspector. It either destroys the whole
 * object at once, or strips outline shaders, a light, the camera far plane or terrain base map
 * distance. It then removes itself, so the rules run once.
 */
using UnityEngine;

public class QualityController : MonoBehaviour
{
    public bool DESTROY_ON_MOBILE_LOW_QUALITY;
    public bool DESTROY_ON_MOBILE;
    public bool DESTROY_ON_LOW_QUALITY;
    public bool REMOVE_OUTLINE_ON_MOBILE;
    public bool REMOVE_LIGHT_ON_MOBILE;
    public bool BASEMAP_ONLY_ON_MOBILE_MEDIUM_QUALITY;
    public float FAR_PLANE_ON_MOBILE_MEDIUM_QUALITY = -1;

    void Awake()
    {
        // && binds tighter than ||, so DESTROY_ON_MOBILE alone destroys the object whatever the
        // quality. DestroyImmediate followed by return keeps the later steps away from a destroyed
        // object.
        if (DESTROY_ON_MOBILE_LOW_QUALITY && GUIMySettings.Quality == GameQualityType.LOW
            || DESTROY_ON_MOBILE)
        {
            DestroyImmediate(gameObject);
            return;
        }
        if (DESTROY_ON_LOW_QUALITY && GUIMySettings.Quality == GameQualityType.LOW)
        {
            DestroyImmediate(gameObject);
            return;
        }
        if (REMOVE_OUTLINE_ON_MOBILE)
        {
            removeOutline();
        }
        if (REMOVE_LIGHT_ON_MOBILE)
        {
            Destroy(GetComponent<Light>());
        }
        // -1 is the off value; any other far plane is applied when quality is at most 1 and this
        // object has a Camera.
        if (FAR_PLANE_ON_MOBILE_MEDIUM_QUALITY != -1 
            && GUIMySettings.Quality <= 1
            && GetComponent<Camera>() != null)
        {
            GetComponent<Camera>().farClipPlane = FAR_PLANE_ON_MOBILE_MEDIUM_QUALITY;
        }
        if (BASEMAP_ONLY_ON_MOBILE_MEDIUM_QUALITY
            && GUIMySettings.Quality <= 1
            && gameObject.GetComponent<Terrain>() != null
            )
        {
            gameObject.GetComponent<Terrain>().basemapDistance = 0;
        }
        Destroy(this);
    }

    public void Reset()
    {
        // Clears four of the seven settings; the light, base map and far plane settings keep their
        // values.
        DESTROY_ON_MOBILE_LOW_QUALITY = false;
        DESTROY_ON_MOBILE = false;
        DESTROY_ON_LOW_QUALITY = false;
        REMOVE_OUTLINE_ON_MOBILE = false;
    }

    void removeOutline()
    {
        // transform and all childs
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer wRenderer in renderers)
        {
            // Renderer.materials returns this renderer's own material instances, so the shader
            // swaps below do not change the shared material assets.
            foreach (Material wMat in wRenderer.materials)
            {
                string wReplace = null;
                if (wMat.shader.name == "Toon/Lighted Outline")
                {
                    wReplace = "Toon/Lighted";
                }
                else if (wMat.shader.name == "Toon/Lighted Outline Bumped")
                {
                    wReplace = "Toon/Lighted Bumped";
                }
                else if (wMat.shader.name == "Toon/Lighted Outline Color" || wMat.shader.name == "Toon/Unlit Outline Color")
                {
                    wReplace = "VertexLit Simple";
                }
                if (wReplace != null)
                {
                    wMat.shader = Shader.Find(wReplace);
                    if (!wMat.shader.isSupported)
                    {
                        Debug.LogError("Shader(" + wReplace + "-" + wMat.shader.name + ") not found or not supported");
                    }
                }
            }
        }
    }
}
