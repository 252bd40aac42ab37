// Stand-in for the engine's UI library: the widgets and tweens the game's scripts call. Nothing is
// drawn and nothing moves.
using UnityEngine;

public static class UICamera
{
	// True while the touch is over a UI widget; nothing here draws widgets, so only a caller sets it.
	public static bool isOverUI;
}

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UITexture : MonoBehaviour
{
	public Texture2D mainTexture;
	public int width, height;

	public void MakePixelPerfect() {
		width = mainTexture.width;
		height = mainTexture.height;
	}
}

public class UITweener : MonoBehaviour
{
	public void ResetToBeginning() { }
	public void PlayForward() { }
}

public class TweenScale : UITweener { }

public class TweenColor : UITweener { }
