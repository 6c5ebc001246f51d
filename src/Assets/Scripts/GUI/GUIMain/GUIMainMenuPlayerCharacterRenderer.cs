/*
 * Renders the currently selected player character into the PLAY window's character frame, using
 * the camera this script is attached to. Start checks for that camera, tilts it and sets its
 * viewport, and schedules the first random pose. Update shows the camera only on the PLAY window,
 * rebuilds the model whenever the static s_characterID changes, scrubs two animator layers with
 * Perlin noise, cycles random poses and spins the model.
 */
using UnityEngine;

public class GUIMainMenuPlayerCharacterRenderer : MonoBehaviour
{
	private const int CHARACTER_COUNT = 5;
	private const float Z_OFFSET = 3.5f;
	private const float Y_OFFSET = -3f;
	private const float CAM_X_ROT = 30f;
	private const float CHARACTER_ROTATION_SPEED = 25;

	/// <summary>
	/// Set from outside; Update compares it with m_charID to detect a change.
	/// </summary>
	public static int s_characterID = 0;

	private Camera m_charCam = null;
	private GameObject m_charModel = null;
	private Animator m_charModelAnim = null;
	private int m_charID = -1;

	private const float LOOK_ANIM_SPEED = 0.25f;
	

	public static bool s_isDrawing = true;
	private const float MIN_RANDOM_ANIM_TIME = 7f; // must be higher than 6
	private const float RANDOM_ANIM_TIME = 4f;

	private EAnim m_currAnim = EAnim.ride;
	private float m_nextRandomAnimTime = -1;

	/// <summary>
	/// The viewport is the character image rect shrunk by 4 on each side and divided by the screen
	/// size. Y is measured from the bottom (SCREEN_HEIGHT - yMax) because camera viewports start at
	/// the bottom, while GUI rects start at the top.
	/// </summary>
	private void Start()
	{
		m_charCam = GetComponent<Camera>();

		if(m_charCam == null)
		{
			Debug.LogError("GUIMainMenuPlayerCharacterRenderer: this script must be attached to the character camera!");
			Destroy(this);
			return;
		}

		m_charCam.transform.Rotate(Vector3.right * CAM_X_ROT);

		// % to resolution /2:
		m_charCam.rect = new Rect(
			(MyConst.Rects.CHARACTER_IMAGE_RECT.xMin + 4f) / MyConst.SCREEN_WIDTH,
			(MyConst.SCREEN_HEIGHT - MyConst.Rects.CHARACTER_IMAGE_RECT.yMax + 4f) / MyConst.SCREEN_HEIGHT, 
			(MyConst.Rects.CHARACTER_IMAGE_RECT.width - 8f) / MyConst.SCREEN_WIDTH,
			(MyConst.Rects.CHARACTER_IMAGE_RECT.height - 8f) / MyConst.SCREEN_HEIGHT);

		// The first random pose comes 7 to 11 seconds after start.
		m_nextRandomAnimTime = Time.realtimeSinceStartup + MIN_RANDOM_ANIM_TIME + RANDOM_ANIM_TIME * Random.value;
	}

	private void Update()
	{
		m_charCam.enabled = s_isDrawing && GUIMainMenu.CurrentWindowType == GUIWindowType.PLAY && !GUIMainMenu.Instance.IsLoadingScene;

		if(m_charModel == null || m_charID != s_characterID)
		{
			createCharacterModel();
		}

		// Sampling the noise along different axes gives two unrelated smooth curves, used as the
		// normalized time of layers 1 and 2.
		float pelvisAnim = Mathf.PerlinNoise(1f, Time.realtimeSinceStartup * LOOK_ANIM_SPEED); // random in [0, 1]
		float spineAnim = 0.7f * Mathf.PerlinNoise(Time.realtimeSinceStartup * LOOK_ANIM_SPEED, 1f); // random in [0, 0.7]

		m_charModelAnim.Play("Look Layer.look", 1, pelvisAnim);
		m_charModelAnim.Play("Flip Layer.flip", 2, spineAnim);

		//animation: loop
		if (m_currAnim != EAnim.ride)
		{
			if (m_nextRandomAnimTime + 2f < Time.realtimeSinceStartup) // // The animation was entered > 6 sec ago
			{
				if (m_charModelAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f) // Animation finished playing
				{
					m_currAnim = EAnim.ride;
					m_nextRandomAnimTime = Time.realtimeSinceStartup + MIN_RANDOM_ANIM_TIME + RANDOM_ANIM_TIME * Random.value;
				}
			}
		}
		else if (m_nextRandomAnimTime < Time.realtimeSinceStartup)
		{
			// The int Random.Range yields 1 to 13. The four excluded values keep ride, so another
			// pick happens on the next frame.
			EAnim newAnim = (EAnim)Random.Range(1, 14); // EAnim count - 1

			if(newAnim != EAnim.jump_goofy && newAnim != EAnim.jump_regular && newAnim != EAnim.look && newAnim != EAnim.flip)
			{
				 m_currAnim = newAnim;
			}
		}

		m_charModelAnim.SetInteger("pose", (int)m_currAnim);
		// Spins at 25 degrees per second, independent of frame rate.
		m_charModel.transform.Rotate(Vector3.up * Time.deltaTime * CHARACTER_ROTATION_SPEED);
	}

	/// <summary>
	/// Removes the camera tilt so forward is level, places the model 3.5 ahead facing the camera
	/// and 3 lower, then restores the tilt. Shadows are turned off, and the Cardboard prefab is
	/// attached at HEAD_VR_POINT.
	/// </summary>
	private void createCharacterModel()
	{
		//small trick for instantiation at the right position
		m_charCam.transform.Rotate(-Vector3.right * CAM_X_ROT);

		Destroy(m_charModel);

		m_charID = s_characterID;
		m_charModel = UtilityPlayer.InstantiatePlayerModel( DatabaseHelper.GetModelResourcePath(m_charID), GUIMySettings.Quality,  true);
		m_charModelAnim = m_charModel.GetComponent<Animator>();
		m_charModelAnim.applyRootMotion = false;

		m_charModel.transform.parent = transform.parent;
		m_charModel.transform.position = transform.position + transform.forward * Z_OFFSET;
		m_charModel.transform.LookAt(transform.position);
		m_charModel.transform.position += transform.up * Y_OFFSET;
		m_charCam.transform.Rotate(Vector3.right * CAM_X_ROT);

		var renderers = m_charModel.GetComponentsInChildren<Renderer>();

		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			renderers[i].receiveShadows = false;
		}

		var eyes = findHeadVRPoint(m_charModel.transform);

		if (eyes != null)
		{
			GameObject hackEye = (GameObject)Instantiate(Resources.Load("Prefabs/Cardboard"));
			hackEye.transform.parent = eyes;
			hackEye.transform.localPosition = Vector3.zero;
			hackEye.transform.localRotation = Quaternion.identity;
			hackEye.transform.localScale = Vector3.one;
		}
		else
		{
			Debug.LogError("GUIMainMenuPlayerCharacterRenderer: createCharacterModel: HEAD_VR_POINT not found in " + m_charModel.name);
		}
	}

	/// <summary>
	/// Checks all direct children before recursing into each one in turn, and returns the first
	/// match or null. The root itself is never compared.
	/// </summary>
	private Transform findHeadVRPoint(Transform p_char)
	{
		for (int i = 0; i < p_char.childCount; ++i)
		{
			if (p_char.GetChild(i).name == "HEAD_VR_POINT")
				return p_char.GetChild(i);
		}

		for (int i = 0; i < p_char.childCount; ++i)
		{
			var eyes = findHeadVRPoint(p_char.GetChild(i));

			if (eyes != null)
				return eyes;
		}

		return null;
	}
}
