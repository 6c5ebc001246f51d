using UnityEngine;

/// <summary>
/// Sound callbacks for GUI elements. Every caller here checks for a null handler.
/// </summary>
public interface GUIMyISoundHandler
{
	void PlayButtonClickSound();
	void PlayButtonOverSound();
	void PlayCustomSound(AudioClip p_clip);
}
