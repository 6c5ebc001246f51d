/*
 * Plays one looping, timed sequence of control images inside a headed box, with a label and an
 * optional key or button illustration under each frame. The constructor loads one texture and
 * builds one DescrRenderer per frame, then grows the box to fit the lowest description. DrawActive
 * advances the frame by real time on repaint events and draws the image, overlay, label and that
 * frame's description. The nested DescrRenderer turns a '|'-separated spec into key caps or
 * textures laid out under the image.
 */
using System;
using UnityEngine;


public class GUIMyControlsAnim : GUIMyElement
{
	public Matrix4x4 mGUIMatrix = Matrix4x4.identity;

	private GUIMyBoxWithHeading mBGBox;

	/// <summary>
	/// When set, a translucent full-screen black layer is drawn behind the box.
	/// </summary>
	private bool mBlackScreen;
	private Rect mImgRect;
	private Rect mOverlayRect;

	private string[]  mImgText;
	private Texture2D[] mImgTex;

	private DescrRenderer[] mDescRenderer;

	private float[]	mDurations;
	private int		mCurrFrame;
	private float	mTimer;
	/// <summary>
	/// Real time of the last timer update, also used to detect long gaps between repaints.
	/// </summary>
	private float	mLastRealtimeSinceStartup;


#region Constructor

	public GUIMyControlsAnim(string[] pImgTexts, string[] pImgNames, string[] pDesc, float[] pDurations):
		base(new Rect(), string.Empty, true)
	{
		mDurations = pDurations;

		// A square image area centred horizontally, with its top at 79.
		mOverlayRect = new Rect(0.5f * (MyConst.SCREEN_WIDTH - MyConst.CONTROLS_IMG_SIZE), 79, MyConst.CONTROLS_IMG_SIZE, MyConst.CONTROLS_IMG_SIZE);

		// The element rect is that square widened by 10 on each side and raised by the heading
		// offset to leave room for the box title.
		rect = new Rect(mOverlayRect);
		rect.xMin -= 10;
		rect.xMax += 10;
		rect.yMin -= MyConst.BOX_HEADING_OFFSET;

		// The overlay then loses 60 at the top and 30 on each side.
		mOverlayRect.yMin += 60;
		mOverlayRect.xMin += 30;
		mOverlayRect.xMax -= 30;

		mImgRect = new Rect(mOverlayRect);
		// Moving xMin and yMin already shrinks width and height by 8, so the extra -8 insets the
		// far edges too: the image sits 8 inside the overlay on all four sides.
		mImgRect.xMin += 8;
		mImgRect.yMin += 8;
		mImgRect.width -= 8;
		mImgRect.height -= 8;

		mImgText = pImgTexts;
		// Every per-frame array is sized by pImgNames, so pImgTexts, pDesc and pDurations need at
		// least as many entries.
		mImgTex = new Texture2D[pImgNames.Length];

		mDescRenderer = new DescrRenderer[pImgNames.Length];

		for (int i = 0; i < pImgNames.Length; ++i)
		{
			mImgTex[i] = (Texture2D)Resources.Load("Textures/Controls/" + pImgNames[i]);

			mDescRenderer[i] = new DescrRenderer(mOverlayRect, pDesc[i]);
			// The box grows downward to 5 below the lowest description, and the line after adds 5
			// more.
			rect.yMax = Mathf.Max(rect.yMax, mDescRenderer[i].yMax + 5);
		}

		rect.yMax += 5;

		mLastRealtimeSinceStartup = Time.realtimeSinceStartup;


		mBGBox = new GUIMyBoxWithHeading(rect, "Controls", GUIMyBoxWithHeading.Size.BIG);
	}

#endregion


	public void SetBlackScreen(bool pIsBlackScreen)
	{
		mBlackScreen = pIsBlackScreen;
	}


#region Base Class Methods: GUIMyElement

	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		// Only repaint events draw and advance the timer, so layout and input events do not add
		// time.
		if (Event.current.type == EventType.Repaint)
		{
			bool enabledBak = GUI.enabled;
			Color colorBak = GUI.color;

			// Forced on so the tutorial is not greyed out by an outer disabled GUI.
			GUI.enabled = true;

			if (mBlackScreen)
			{
				// The black layer is drawn before mGUIMatrix is applied, so it is not transformed
				// with the box.
				GUI.color = new Color(1, 1, 1, 0.825f);
				GUI.Box(MyConst.Rects.FULL_SCREEN_OVERSIZED, string.Empty, "v3_black_screen");
			}

			GUI.color = Color.white;
			Matrix4x4 matrixBak = GUI.matrix;
			if (mGUIMatrix != Matrix4x4.identity) { GUI.matrix *= mGUIMatrix; }

			mBGBox.rect = rect;
			mBGBox.Draw(pSound);

			// After a gap longer than 1.5 s, for example while the element was not drawn, the loop
			// restarts at frame 0, and the stored time is set 0.5 s ahead so the timer holds still
			// for that half second.
			if (mLastRealtimeSinceStartup < Time.realtimeSinceStartup - 1.5f)
			{
				mTimer = 0;
				mCurrFrame = 0;
				mLastRealtimeSinceStartup = Time.realtimeSinceStartup + 0.5f;
			}
			else if (mLastRealtimeSinceStartup < Time.realtimeSinceStartup)
			{
				// Real time is used, so the animation keeps running even when the game time scale
				// is zero.
				mTimer += Time.realtimeSinceStartup - mLastRealtimeSinceStartup;
				mLastRealtimeSinceStartup = Time.realtimeSinceStartup;
			}

			// The frame advances at most once per repaint and any overshoot is dropped; e.g. with
			// 0.85 s frames, a timer of 0.9 s moves to the next frame and restarts at 0.
			if (mTimer > mDurations[mCurrFrame])
			{
				mTimer = 0;
				mCurrFrame++;

				if (mCurrFrame >= mImgTex.Length) // restart at frame 0
				{
					mCurrFrame = 0;
				}
			}

			// draw current frame
			GUI.DrawTexture(mImgRect, mImgTex[mCurrFrame]);
			GUI.Box(mOverlayRect, string.Empty, "v3_image_overlay");
			GUI.Label(mOverlayRect, mImgText[mCurrFrame], "v3_controls_name_label");

			mDescRenderer[mCurrFrame].Draw();

			if (mGUIMatrix != Matrix4x4.identity) { GUI.matrix = matrixBak; }
			GUI.color = colorBak;
			GUI.enabled = enabledBak;
		}
	}

#endregion


#region Private Class: DescrRenderer

	private class DescrRenderer
	{
		private Rect[] mDescRect;
		private Texture2D[] mDescTex;
		private string[] mDescText;
		private string mDescTextStyle;
		private float mYMax;


		public DescrRenderer(Rect imgRect, string pDesc)
		{
			// Each '|'-separated part becomes one item: a part containing Key is drawn as a
			// labelled key cap, and any other part as a texture from Textures/.
			string[] brokenDesc = pDesc.Split('|');
			
			mDescTex = new Texture2D[brokenDesc.Length];
			mDescRect = new Rect[brokenDesc.Length];
			mDescText = new string[brokenDesc.Length];

			for (int i = 0; i < brokenDesc.Length; ++i)
			{
				if (brokenDesc[i].Contains("Key"))
				{
					mDescTex[i] = null;
					// Stripping Key and Down leaves the key name; Jump, Slide and Grab are mapped
					// to the keyboard keys shown.
					mDescText[i] = brokenDesc[i].Replace("Key", string.Empty).Replace("Down", string.Empty);

					switch(mDescText[i])
					{
						case "Jump": mDescText[i] = "Space"; break;
						case "Slide": mDescText[i] = "Ctrl"; break;
						case "Grab": mDescText[i] = "V"; break;
					}

					// A single style field serves every key part, so the last key part decides
					// between the pressed and normal look.
					mDescTextStyle = brokenDesc[i].Contains("Down") ? "v3_ctrls_key_down_label" : "v3_ctrls_key_label";
					
					// Size is always measured with the normal key style; the cap is centred under
					// the image, 5 below it, with 6 extra width and 2 extra height.
					Vector2 textSize = MyConst.FBGUISkin.GetStyle("v3_ctrls_key_label").CalcSize(new GUIContent(mDescText[i]));
					
					mDescRect[i] = new Rect(imgRect.center.x - (textSize.x * 0.5f), imgRect.yMax + 5, textSize.x + 6, textSize.y + 2);
				}
				else
				{
					mDescText[i] = null;
					mDescTex[i] = (Texture2D)Resources.Load("Textures/" + brokenDesc[i]);
					
					float slideTop = imgRect.yMax + 5;

					float width = mDescTex[i].width;
					float height = mDescTex[i].height;
					
					// A texture that would reach past the screen bottom minus half a button is
					// scaled down with its aspect kept; e.g. a screen height of 640, a top of 500
					// and a button of 80 leave 100, so a 200x150 texture becomes about 133x100.
					if (slideTop + height + (MyConst.BTN_SIZE_CIRCLE * 0.5f) > MyConst.SCREEN_HEIGHT)
					{
						// get to container's bottom (3 things: height, y-pos and width correction)
						float heightCorr = MyConst.SCREEN_HEIGHT - slideTop - (MyConst.BTN_SIZE_CIRCLE * 0.5f);
						width *= (heightCorr / height);
						height = heightCorr;
					}
					
					mDescRect[i] = new Rect(imgRect.center.x - (width * 0.5f), slideTop, width, height);
				}

				// Tracks the lowest bottom edge, which ArrangeRects aligns to and the owner reads
				// through yMax.
				mYMax = Mathf.Max(mYMax, mDescRect[i].yMax);
			}

			ArrangeRects();
		}

		#region Private Methods

		private void ArrangeRects()
		{
			// align all rects to same bottom edge
			if (mDescRect.Length > 1)
			{
				for (int i = 0; i < mDescRect.Length; ++i)
				{
					// Parts that do not already end at mYMax are moved so their bottom sits 2
					// above it.
					if (mDescRect[i].yMax != mYMax) { mDescRect[i].y += mYMax - mDescRect[i].yMax - 2; }
				}
			}

			// in case of 2 parts, move them a bit to the left & right so they're centered, but no overlapping
			if (mDescRect.Length == 2)
			{
				// Both parts start centred on the image, and shifting each by offset times the
				// other's share of the width always leaves a gap of 5; e.g. widths 40 and 60 give
				// an offset of 55, so the first moves left 33 and the second right 22, spanning
				// centre-53 to centre-13 and centre-8 to centre+52.
				float totalWidth = mDescRect[0].width + mDescRect[1].width;
				float offset = totalWidth * 0.5f + 5;
				mDescRect[0].x -= offset * (mDescRect[1].width / totalWidth);
				mDescRect[1].x += offset * (mDescRect[0].width / totalWidth);
			}
		}

		#endregion


		#region Public Methods

		public float yMax { get { return mYMax; } }


		public void Draw()
		{
			for (int i = 0; i < mDescRect.Length; ++i)
			{
				if (mDescTex[i] != null)
				{
					GUI.DrawTexture(mDescRect[i], mDescTex[i]);
				}
				else
				{
					GUI.Box(mDescRect[i], mDescText[i], mDescTextStyle);				
				}
			}
		}

		#endregion
	}

#endregion
}
