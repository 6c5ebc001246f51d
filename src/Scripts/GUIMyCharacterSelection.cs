/*
 * Drives the character picker in the main menu. The base selection lets the player swipe among
 * characters 0 to 4, and each index change is pushed to the static character renderer and then
 * checked for its lock state. A locked character shows XP progress and a buy button that starts an
 * in-app purchase, while an unlocked one becomes the stored character at once. The renderer's
 * static character ID is the shared state that SetUnlockTextAndHandleUnlockBtnState reads, so it
 * must be set before that method runs.
 */
using UnityEngine;

public class GUIMyCharacterSelection : GUIMySelectionBase
{
	private GUIMyISoundHandler m_sound;
	private GUIMyWindowBase m_parentWindow;
	
	private GUIMyBox m_overlay;
	private GUIMyText m_unlockText;
	private GUIMyButton m_unlockBtn;

	public GUIMyCharacterSelection(GUIMyISoundHandler p_sound, GUIMyWindowBase p_parentWindow)
	{
		m_sound = p_sound;
		m_parentWindow = p_parentWindow;

		// create image overlay
		Rect imageOverlayRect = new Rect(MyConst.Rects.CHARACTER_IMAGE_RECT);
		m_overlay = new GUIMyBox(imageOverlayRect, string.Empty, "v3_image_overlay");

		// create buy text
		Rect unlockTextRect = new Rect(imageOverlayRect);
		// The label keeps to a 36-high strip that starts 5 below the top of the overlay.
		unlockTextRect.yMin += 5;
		unlockTextRect.height = 36;
		m_unlockText = new GUIMyText(unlockTextRect, string.Empty, "label");

		// create buy button
		Rect buyButtonRect = new Rect(imageOverlayRect);
		// The round buy button is centred horizontally on the overlay, and its centre sits on the
		// overlay's bottom edge so half of it hangs below; e.g. with a button size of 80 and an
		// overlay ending at y 300, it spans y 260 to 340.
		buyButtonRect.width = MyConst.BTN_SIZE_CIRCLE;
		buyButtonRect.height = MyConst.BTN_SIZE_CIRCLE;
		buyButtonRect.x = imageOverlayRect.center.x - (MyConst.BTN_SIZE_CIRCLE * 0.5f);
		buyButtonRect.y = imageOverlayRect.yMax - (MyConst.BTN_SIZE_CIRCLE * 0.5f);
		m_unlockBtn = new GUIMyButton(buyButtonRect, string.Empty, null, true, "v3_btn_buy");

		// set initial selected index
		m_selectedIndex = DB.GetInt(DBVars.CharacterID);
		
		// init style cache of selected buttons
		InitSelectedButtons();

		// base setup
		GUIMainMenuPlayerCharacterRenderer.s_characterID = m_selectedIndex;
		// The renderer gets the stored ID before the unlock state is computed, because that
		// computation reads the renderer's ID rather than m_selectedIndex.
		GUIMainMenuPlayerCharacterRenderer.s_isDrawing = true;
		SetUnlockTextAndHandleUnlockBtnState();
		UpdateSelectedButtons();
	}

	#region Base Class Methods: GUIMySelectionBase

	/// <summary>
	/// Indices 0 to 4, which match the cases handled in SetUnlockTextAndHandleUnlockBtnState.
	/// </summary>
	protected override int MaxIndex { get { return 4; } }
	protected override Rect SelectionRect { get { return m_overlay.rect; } }
	protected override Rect SwipeRect { get { return MyConst.Rects.CHARACTER_BOX_RECT; } }
	protected override float SwipeSpeed { get { return 10.0f; } }


	public override void Draw (GUIMyISoundHandler pSound)
	{
		m_overlay.Draw(pSound);

		m_unlockText.Draw(pSound);

		// The button is left inactive for an unlocked or already chosen character, so it is not
		// drawn at all.
		if (m_unlockBtn.isActive) { m_unlockBtn.Draw(pSound); }

		base.Draw(pSound);
	}

	protected override void UpdateSelectedButtons()
	{
		base.UpdateSelectedButtons();

		// This must come before the refresh below, which reads the renderer's ID.
		GUIMainMenuPlayerCharacterRenderer.s_characterID = m_selectedIndex;

		SetUnlockTextAndHandleUnlockBtnState();
	}

	#endregion

	
	#region Private Methods
	
	private void OnUnlockBtnClick()
	{
		// show loading popup
		GUIMyWindowPopupBase loadingPopup = UtilityGUI.ShowLoadingPopup(m_sound, m_parentWindow);
		// The ID is captured now, so the callback unlocks and selects the character that was on
		// screen when the button was pressed, even if the player swipes away while the purchase
		// runs.
		int charID = GUIMainMenuPlayerCharacterRenderer.s_characterID;
		
		// buy "item"
		UtilityPlatformIAP.BuyInAppPurchase(DatabaseHelper.GetCharacterInAppPurchaseID(charID), delegate(string p_id, bool p_isError, string p_error)
		                                                {
			
			// close loading window
			loadingPopup.Close();
			
			// handle popup actions
			if (p_isError)
			{
				UtilityGUI.ShowErrorMessage("In app purchase failed!\n" + p_error);
			}
			else
			{
				// Unlocking, storing the ID as the chosen character and setting the renderer
				// before the refresh means the refresh sees an unlocked character equal to the
				// stored one, which hides the button.
				DatabaseHelper.UnlockCharacter(charID);
				
				// select new item
				DB.SetInt(DBVars.CharacterID, charID);
				GUIMainMenuPlayerCharacterRenderer.s_characterID = charID;
				
				// update unlock btn stuff
				SetUnlockTextAndHandleUnlockBtnState();
			}
		});
	}
	
	private void SetUnlockTextAndHandleUnlockBtnState()
	{
		// Text, visibility and click handler are reset first so one character's state never
		// carries over to the next; each case below only overrides what it needs.
		m_unlockText.text = string.Empty;
		m_unlockBtn.isActive = true;
		m_unlockBtn.function = null;
		
		int charID = GUIMainMenuPlayerCharacterRenderer.s_characterID; // can't change whilst drawing
		switch (charID)
		{
		// capsule (needed xp = 0)
		case 0: { m_unlockBtn.isActive = false; } break;
		// golem
		case 1: 
			if (DatabaseHelper.IsGolemUnlocked) { m_unlockBtn.isActive = false; }
			else
			{
				// set text
				m_unlockText.text = GetText(DB.GetInt(DBVars.XPSum), DatabaseHelper.GetNeededXPForGolem());
				// set function
				m_unlockBtn.function = this.OnUnlockBtnClick;
			}
			break;
		// school girl
		case 2: 
			if (DatabaseHelper.IsSchoolGirlUnlocked) { m_unlockBtn.isActive = false; }
			else
			{
				// set text
				m_unlockText.text = GetText(DB.GetInt(DBVars.XPSum), DatabaseHelper.GetNeededXPForSchoolGirl());
				// set function
				m_unlockBtn.function = this.OnUnlockBtnClick;
			}
			break;
		// Same pattern as cases 1 and 2: unlocked hides the button, locked shows current XP
		// against the required XP and wires up the purchase.
		case 3:
			if (DatabaseHelper.IsUCharUnlocked) { m_unlockBtn.isActive = false; }
			else
			{
				// set text
				m_unlockText.text = GetText(DB.GetInt(DBVars.XPSum), DatabaseHelper.GetNeededXPForUChar());
				// set function
				m_unlockBtn.function = this.OnUnlockBtnClick;
			}
			break;
			// werewolf
		case 4: 
			// Unlike cases 1 to 3, a locked character here gets no XP text, only the purchase
			// handler.
			if (DatabaseHelper.IsWerewolfUnlocked) { m_unlockBtn.isActive = false; }
			else
			{
				// set function
				m_unlockBtn.function = this.OnUnlockBtnClick;
			}
			break;
		default: break;
		}
		
		// if char is activated, hide the btn
		if (charID == DB.GetInt(DBVars.CharacterID))
		{
			m_unlockBtn.isActive = false;
		}
		// else save new selection
		else if (!m_unlockBtn.isActive)
		{
			// Reached only for an unlocked character that is not stored yet, so swiping onto any
			// unlocked character saves it as the chosen one; a locked character never overwrites
			// the stored choice.
			DB.SetInt(DBVars.CharacterID, m_selectedIndex);
		}
	}
	
	private string GetText(int p_xp, int p_neededXp)
	{
		// Builds rich text showing current XP over needed XP, with the needed part and the XP
		// suffix in an accent colour, all at size 19.
		return "<size=19>" + UtilityGUI.FormatBigNumber(p_xp) + "/<color=#d03c01ff>" + UtilityGUI.FormatBigNumber(p_neededXp) + " XP" + "</color></size>";
	}
	
	#endregion
}
