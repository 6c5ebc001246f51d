/*
 * Shows a controls tutorial as a carousel of three looping animations (movement, air trick, grab),
 * with left and right buttons that step between them. The constructor sizes one frame that
 * encloses every animation and stretches each animation to it, so paging does not change the
 * layout. The buttons only change mCurrAnim, and DrawActive reads it on each pass to pick the
 * animation and to decide whether each button is enabled or tinted as disabled.
 */
using UnityEngine;


public class GUIMyControls : GUIMyElement
{
	/// <summary>
	/// Extra transform multiplied onto the current GUI matrix while drawing; identity means none is
	/// applied.
	/// </summary>
	public Matrix4x4 mGUIMatrix = Matrix4x4.identity;

	public GUIMyControlsAnim[] mAnimArray;
	/// <summary>
	/// Index into mAnimArray, changed only by the two buttons.
	/// </summary>
	private int mCurrAnim;

	private GUIMyButton mBtnLeft;
	private GUIMyButton mBtnRight;


	public GUIMyControls():
		base(new Rect(), string.Empty, true)
	{
		mAnimArray = new GUIMyControlsAnim[] { MOVEMENT_ANIM, AIR_TRICK_ANIM, GRAB_ANIM };

		// Starts as a zero-size rect at screen centre, so the union computed below always includes
		// the screen centre.
		rect = new Rect(MyConst.SCREEN_WIDTH * 0.5f, MyConst.SCREEN_HEIGHT * 0.5f, 0, 0);

		// get combined rect of all images
		for (int i = 0; i < mAnimArray.Length; ++i)
		{
			rect.xMin = Mathf.Min(rect.xMin, mAnimArray[i].rect.xMin);
			rect.yMin = Mathf.Min(rect.yMin, mAnimArray[i].rect.yMin);
			rect.xMax = Mathf.Max(rect.xMax, mAnimArray[i].rect.xMax);
			rect.yMax = Mathf.Max(rect.yMax, mAnimArray[i].rect.yMax);
		}

		// align all items
		for (int i = 0; i < mAnimArray.Length; ++i)
		{
			// Every animation gets the same rect, so the box does not jump in size when paging.
			mAnimArray[i].rect.xMin = rect.xMin;
			mAnimArray[i].rect.yMin = rect.yMin;
			mAnimArray[i].rect.xMax = rect.xMax;
			mAnimArray[i].rect.yMax = rect.yMax;
		}

		// triggers
		Rect triggerRect = new Rect(rect.xMax - (MyConst.BTN_SIZE_CIRCLE * 0.5f), rect.yMax - (MyConst.BTN_SIZE_CIRCLE * 1.5f) - 10, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);
		mBtnRight = new GUIMyButton(triggerRect, string.Empty, delegate { mCurrAnim++; }, true, "v3_btn_right");
		Rect leftTriggerRect = new Rect(triggerRect);
		leftTriggerRect.x = rect.xMin - (MyConst.BTN_SIZE_CIRCLE * 0.5f);
		mBtnLeft = new GUIMyButton(leftTriggerRect, string.Empty, delegate { mCurrAnim--; }, true, "v3_btn_left");
	}


	/// <summary>
	/// Each get builds a new instance, so the rect changes made in the constructor touch only that
	/// copy. The four arrays are parallel: frame label, texture name under Textures/Controls,
	/// description spec and seconds per frame.
	/// </summary>
	public static GUIMyControlsAnim MOVEMENT_ANIM
	{
		get
		{
			return new GUIMyControlsAnim(new string[] { "go left", "go right", "speed up", "slow down" },
										new string[] { "MoveLeft", "MoveRight", "MoveForward", "MoveStop" },
			                             new string[] { "ArrowPadLeft", "ArrowPadRight", "ArrowPadUp", "ArrowPadDown" },
			                             new float[] { 0.85f, 0.85f, 0.85f, 0.85f });
		}
	}


	/// <summary>
	/// Thirteen frames: three jump frames of 0.5 s, nine spin frames of 0.15 s and a final 0.25 s
	/// frame, about 3.1 s per loop.
	/// </summary>
	public static GUIMyControlsAnim AIR_TRICK_ANIM
	{
		get
		{
			string[] rotationTex = new string[] {	"JumpBtn",
													"JumpBtnDown",
													"ArrowPad",
													"ArrowPadLeft",
													"ArrowPadLeft",
													"ArrowPadLeft",
													"ArrowPadLeft",
													"ArrowPadLeft",
													"ArrowPadLeft",
													"ArrowPadLeft",
													"ArrowPadLeft",
													"ArrowPad",
													"ArrowPad"};

			return new GUIMyControlsAnim(new string[] {	"touch jump button",
														"touch jump button",
														"move left (or right, ...)",
														"move left (or right, ...)",
														"move left (or right, ...)",
														"move left (or right, ...)",
														"move left (or right, ...)",
														"move left (or right, ...)",
														"move left (or right, ...)",
														"move left (or right, ...)",
														"move left (or right, ...)",
														"move left (or right, ...)",
														"move left (or right, ...)" },
										new string[] { "Jump1", "Jump2", "Jump3", "AirSpin1", "AirSpin2", "AirSpin3", "AirSpin4", "AirSpin5", "AirSpin6", "AirSpin7", "AirSpin8", "AirSpin9", "Jump4" },
			                             rotationTex,
			                             new float[] { 0.5f, 0.5f, 0.5f, 0.15f, 0.15f, 0.15f, 0.15f, 0.15f, 0.15f, 0.15f, 0.15f, 0.15f, 0.25f });
		}
	}


	public static GUIMyControlsAnim GRAB_ANIM
	{
		get
		{
			// The grab button texture serves as the description for all five frames, shown pressed
			// during the three middle ones.
			string[] descTex = new string[] { "GrabBtn", "GrabBtnDown", "GrabBtnDown", "GrabBtnDown", "GrabBtn" };

			return new GUIMyControlsAnim(new string[] { "grab while in air", "grabs increase score", "grabs increase score", "release before landing", "release before landing"},
			                             new string[] { "Grab1", "Grab2", "Grab3", "Grab4", "Grab5" }, descTex, new float[] { 1.7f, 0.85f, 0.85f, 0.85f, 0.85f });
		}
	}


#region Base Class Methods: GUIMyElement

	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		Matrix4x4 matrixBak = GUI.matrix;
		// The transform is multiplied onto the current matrix rather than replacing it, so any
		// outer GUI scaling still applies.
		if (mGUIMatrix != Matrix4x4.identity) { GUI.matrix *= mGUIMatrix; }
		Color colorBak = GUI.color;

		mAnimArray[mCurrAnim].Draw(pSound);

		// Right is usable only below the last index; e.g. with three animations, index 2 disables
		// it.
		mBtnRight.isActive = (mCurrAnim < mAnimArray.Length - 1);
		if (!mBtnRight.isActive) { GUI.color = MyConst.DISABLED_COLOR; }
		mBtnRight.Draw(pSound);

		mBtnLeft.isActive = mCurrAnim > 0;
		// The else is needed because the right button may have left GUI.color at the disabled
		// tint.
		if (!mBtnLeft.isActive) { GUI.color = MyConst.DISABLED_COLOR; }
		else { GUI.color = colorBak; }
		mBtnLeft.Draw(pSound);

		GUI.color = colorBak;
		if (mGUIMatrix != Matrix4x4.identity) { GUI.matrix = matrixBak; }
	}

#endregion
}
