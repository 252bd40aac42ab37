/*
 * Captures a screenshot into a field and later shares that image with a fixed message and store
 * address. TakeScreenShot must finish before ShareDialogWithScreenShot runs. If it has not, the
 * share sends a null texture or the previous capture.
 */
using UnityEngine;

using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class ShareManager : MonoBehaviour
{
	private Texture2D _texture2D;

	public string baseMent = "The Lock is Fun!";
	public string marketAddress = "market://details?id=com.";

	public static ShareManager instance { get; private set; }

	void Awake() {
		instance = this;
	}

	public void TakeScreenShot() {
		// The callback runs only when the coroutine finishes, so _texture2D is not updated when
		// this method returns.
		StartCoroutine(TextureExtensions.TakeScreenshot((Texture2D texture) => {
			_texture2D = texture;
			Debug.Log("======== Success Take Shot === " + _texture2D);
		}));
	}

	public void ShareDialogWithScreenShot() {
		eShareOptions[]	_shareItems	= new eShareOptions[2]{
			eShareOptions.UNDEFINED, eShareOptions.TWITTER
		};

		// The result is reported to FinishedSharing, which only logs it.
		NPBinding.Sharing.ShareImage(baseMent, marketAddress, _texture2D, _shareItems, FinishedSharing);
	}

	void FinishedSharing (eShareResult _result)
	{
		Debug.Log ("Finished sharing =========================");
		Debug.Log ("Share Result =========================== " + _result);
	}
}
