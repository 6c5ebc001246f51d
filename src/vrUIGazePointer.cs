/*
 * Displays a progress value on an inspector-assigned UI slider, if one is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class vrUIGazePointer : MonoBehaviour {
  [SerializeField] private Slider m_slider = null;

  public void SetStareClickProgress(float p_progress) {
    // Without a slider, progress updates are ignored.
    if (m_slider != null) {
      m_slider.value = p_progress;
    }
  }
}
