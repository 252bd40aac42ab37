/*
 * Downloads an image from _URL into an NGUI texture, optionally resizing it to pixel size, and
 * sets isReady on success. A flag makes the link object show only once. After that, IsReady
 * reports false.
 */
using UnityEngine;
using System.Collections;

public class UIDownloadTexture : MonoBehaviour {

	[SerializeField]
	public string _URL;
	private Texture2D _texture;

	public UITexture targetTexture;
	public GameObject mainObject;

	public bool alreadyShow;
	public bool isReady;

	[SerializeField]
	private bool _pixcelPerfect = true;

	public void Reload() {
		// Stopping by name only affects coroutines started by name, which is how Load is always
		// started here.
		StopCoroutine("Load");
		StartCoroutine("Load");
	}

	IEnumerator Load() {
		if (string.IsNullOrEmpty(_URL)) {
			yield break;
		}

		WWW www = new WWW(_URL);
		yield return www;

		// On an error, the texture is left unchanged and isReady stays as it was.
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.Log(www.error);
			www.Dispose();
			yield break;
		}
		
		_texture = www.texture;

		if (_texture != null) {
			isReady = true;
			targetTexture.mainTexture = _texture;

			if (_pixcelPerfect) {
				targetTexture.MakePixelPerfect();
			}
		}

		www.Dispose();
	}

	/// <summary>
	/// Setting URL restarts the download immediately, so each assignment triggers a new request.
	/// </summary>
	public string URL {
		get {
			return _URL;
		}
		set {
			_URL = value;
			Reload();
		}
	}

	public void CloseNewGameLink() {
		mainObject.SetActive(false);
	}

	public void ActiveNewGameLink() {
		// The link can be shown only once per component lifetime; later calls do nothing.
		if (alreadyShow) {
			return;
		}

		mainObject.SetActive(true);
		alreadyShow = true;
		isReady = false;
	}

	public bool IsReady() {
		// Once the link has been shown, this stays false even when a texture is loaded.
		if (alreadyShow) {
			return false;
		}

		return isReady;
	}
}
