/*
 * Builds a popup window with a headed background box, an optional content element and a centered
 * row of round icon buttons, shrinking the box to fit when the content is text. Every button is
 * first wired to Close through an action map keyed by button type. The click delegate reads that
 * map at click time, so handlers added later with AddOnButtonFunction run after Close. When the
 * popup has exactly one button, Update also fires that button's action on a Return key release, at
 * most once per frame across popups that share the static frame stamp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIWindowPopupCircleButtons : GUIMyWindowPopupBase {
  public enum ButtonType {
    ACCEPT,
    CLOSE,
    REPLAY,
    PLAY,
    RESTART,
    PLUS,
    HOME
  }

  protected GUIMyBoxWithHeading m_bgBox;
  protected Dictionary<ButtonType,Action> m_btnActions = new Dictionary<ButtonType,Action>();
  protected Dictionary<ButtonType, GUIMyButton> m_btns = new Dictionary<ButtonType, GUIMyButton>();
  protected bool m_isClosableWithEnterKey = true;

  public GUIWindowPopupCircleButtons(GUIMyISoundHandler p_sound, Rect p_rect, string p_headLine, GUIMyElementBase p_content, ButtonType[] p_buttons)
    : this(p_sound, p_rect, p_headLine, p_content, p_buttons, GUIMyBoxWithHeading.Size.SMALL) {
  }

  public GUIWindowPopupCircleButtons(GUIMyISoundHandler p_sound, Rect p_rect, string p_headLine, GUIMyElementBase p_content, 
      ButtonType[] p_buttons, GUIMyBoxWithHeading.Size p_headLineSize) : base(p_sound) {
    // Text content resizes the box around the original center: width is the text's widest line
    // clamped to the given width but never under 250, and height is the wrapped text height at
    // that width. For example, a 400 wide text in a 300 wide rect gives width 300.
    if (p_content is GUIMyText) {
      GUIMyText txt = (GUIMyText)p_content;
      GUIStyle style = MyConst.FBGUISkin.GetStyle(txt.m_style);
      GUIContent c = new GUIContent(txt.text);
      float minW, maxW, h;
      style.CalcMinMaxWidth(c, out minW, out maxW);
      maxW = Mathf.Max(250f, Mathf.Min(maxW, p_rect.width));
      h = style.CalcHeight(c, maxW);
      p_rect.xMin = p_rect.center.x - maxW * 0.5f;
      p_rect.yMin = p_rect.center.y - h * 0.5f;
      p_rect.width = maxW;
      p_rect.height = h;
      txt.rect = p_rect;
    }
    m_bgBox = new GUIMyBoxWithHeading(p_rect, p_headLine, p_headLineSize);
    AddElement(m_bgBox);

    // Buttons sit 47.5 units above the box bottom and are spaced 105 apart. With three buttons,
    // the first x is centerX - size/2 - 105, so the middle button is centered.
    float buttonBaseYPos = p_rect.yMax - 47.5f;
    float buttonBaseXPos;
    if (p_buttons.Length % 2 == 0) {
      buttonBaseXPos = 0.5f * (p_rect.xMin + p_rect.xMax - 10f) - MyConst.BTN_SIZE_CIRCLE - (0.5f * p_buttons.Length - 1f) * 105f;
    } else {
      buttonBaseXPos = 0.5f * (p_rect.xMin + p_rect.xMax - MyConst.BTN_SIZE_CIRCLE) - 0.5f * (p_buttons.Length - 1) * 105f;
    }

    for (int i = 0; i < p_buttons.Length; i++) {
      Rect r = new Rect(buttonBaseXPos + i * 105, buttonBaseYPos, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);
      // Dictionary.Add throws if p_buttons contains the same type twice.
      m_btnActions.Add(p_buttons[i], Close);
      // The loop variable would be shared by every closure, so each delegate captures its own copy
      // of the type.
      ButtonType btnTypeCopy = p_buttons[i];
      GUIMyButton btn = new GUIMyButton(r, "", delegate() {
        Action btnAction = m_btnActions[btnTypeCopy];
        if (btnAction != null) {
          btnAction();
        }
      }, true, GetButtonStyle(btnTypeCopy));
      m_btns.Add(p_buttons[i], btn);
      AddElement(btn);
    }
    if (p_content != null) {
      AddElement(p_content);
    }
  }

  public string GetButtonStyle(ButtonType p_btnType) {
    switch (p_btnType) {
    case ButtonType.ACCEPT:
      return "v3_btn_accept";
    case ButtonType.CLOSE:
      return "v3_btn_close";
    case ButtonType.REPLAY:
      return "v3_btn_replay";
    case ButtonType.PLAY:
      return "v3_btn_play";
    case ButtonType.RESTART:
      return "v3_btn_restart";
    case ButtonType.PLUS:
      return "v3_btn_plus";
    case ButtonType.HOME:
      return "v3_btn_home";
    default:
      return "button";
    }
  }

  public GUIMyButton GetButton(ButtonType p_btnType) {
    return m_btns[p_btnType];
  }

  public void AddOnButtonFunction(ButtonType p_btnType, GUIMyButton.ButtonFunction p_function) {
    // The indexer throws for a type that was not passed to the constructor. The new function is
    // appended, so it runs after Close.
    m_btnActions[p_btnType] += delegate() {
      p_function();
    };
  }

  public override void Update() {
    base.Update();
    // A count of 1 means the popup has a single button. Several buttons make Return ambiguous.
    if (m_isClosableWithEnterKey && m_btnActions.Count == 1) {
      // The shared frame stamp keeps one Return release from also triggering another popup in the
      // same frame.
      bool closableWithEnter = Input.GetKeyUp(KeyCode.Return) && GUIMyWindowPopupBtnActionBase.s_keyPressedFrameNum != Time.frameCount;
      if (closableWithEnter && IsEnabled) {
        GUIMyWindowPopupBtnActionBase.s_keyPressedFrameNum = Time.frameCount;
        var actionsEnumerator = m_btnActions.Values.GetEnumerator();
        actionsEnumerator.MoveNext();
        actionsEnumerator.Current();
        if (m_sound != null) {
          m_sound.PlayButtonClickSound();
        }
      }
    }
  }
}
