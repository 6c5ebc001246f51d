// Stand-in for the Multiplatform Runtime Level Editor asset's LE_Config (the asset is not available here).
using UnityEngine;

/**
 * Layout of the level editor's windows and popups (screen pixels).
 */
public class LE_Config : MonoBehaviour
{
	public float ButtonHeight = 30f;
	public Rect PopupRectNormal = new Rect(340f, 160f, 600f, 400f);
	public Rect PopupRectConfirm = new Rect(440f, 235f, 400f, 250f);
	public Rect PopupRectMessage = new Rect(490f, 285f, 300f, 150f);
	public string PopupTextStyle = "label";
}
