/*
 * Loads images into RawImage components or returns raw Texture2D objects, taking them from a local
 * file, from ContentsSaveManager's cache or over HTTP with UnityWebRequest. Each public method
 * decides at once whether a local source can be used. If not, it starts a coroutine on the owner
 * MonoBehaviour that downloads, decodes and calls back, then stores the bytes at the path
 * EnvironmentManager derives from the URL or in ContentsSaveManager. An empty path, as
 * HttpManager.CreateContentsPath can return, counts as failure.
 */
namespace Manager
{
	using Helper;
	using Entity;
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Networking;
	using System;
	using System.IO;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine.Events;
	using BestHTTP;

	public class HttpTextureManager : MonoBehaviour
	{
		private MonoBehaviour owner;

		#region void

		/// <summary>
		/// owner runs the download coroutines, so a load goes on only while the owner's GameObject
		/// is active and not destroyed.
		/// </summary>
		public HttpTextureManager(MonoBehaviour owner)
		{
			this.owner = owner;

		}

		private HTTPRequest _request = null;
		private HTTPResponse _response = null;

		#endregion void

		#region Texture load

		#region download

		/// <summary>
		/// テクスチャ取得
		/// </summary>
		/// <param name="savePath">URL Or パス</param>
		/// <param name="rawImageObject">Rawimageプレハブ化したもの</param>
		/// <param name="callbackAction">処理完了イベント</param>
		public void LoadTexture(int fileLoadType, string savePath, GameObject rawImageObject, bool isAlphaEnable = true, UnityAction<bool> callbackAction = null)
		{
			// An empty path hides the image by setting its alpha to 0 and reports false.
			if (savePath == string.Empty)
			{
				rawImageObject.GetComponent<RawImage>().color = new Color(1, 1, 1, 0);
				if (callbackAction != null) callbackAction(false);
				return;
			}
			if (File.Exists(savePath) && fileLoadType == 0)
			{
				// LoadImage replaces the 4x4 size with the decoded image's size. Apply(true, true)
				// builds mipmaps and drops the CPU copy, so pixels cannot be read back from this
				// texture.
				Texture2D tex = new Texture2D(4, 4, TextureFormatHelper.TextureFormat(), false, false);
				tex.LoadImage(HttpManager.LoadBinaryData(savePath));
				tex.Apply(true, true);

				if (tex != null)
				{
					rawImageObject.GetComponent<RawImage>().texture = tex;
					rawImageObject.GetComponent<RawImage>().enabled = true;
					// With isAlphaEnable false the current color is kept, so an image hidden
					// earlier with alpha 0 stays invisible.
					if (isAlphaEnable) rawImageObject.GetComponent<RawImage>().color = new Color(1, 1, 1, 1);
				}
				else
				{
					rawImageObject.GetComponent<RawImage>().color = new Color(1, 1, 1, 0);
				}

				if (callbackAction != null) callbackAction(true);
			}
			else
			{
				// A path that is not a URL hides the image and reports false; URL loads finish
				// later in UnityLoadTexture.
				if (savePath.IndexOf("http://") < 0 && savePath.IndexOf("https://") < 0)
				{
					rawImageObject.GetComponent<RawImage>().color = new Color(1, 1, 1, 0);
					if (callbackAction != null) callbackAction(false);
					return;
				}
				owner.StartCoroutine(UnityLoadTexture(fileLoadType, savePath, rawImageObject, isAlphaEnable, callbackAction));
			}
		}

		/// <summary>
		/// テクスチャ取得
		/// </summary>
		/// <param name="savePath">URL Or パス</param>
		/// <param name="callbackAction">処理完了イベント</param>
		public void LoadRawTexture(int fileLoadType, string savePath, UnityAction<Texture2D> callbackAction = null)
		{
			// Unlike LoadTexture, the texture stays readable and is handed to the callback. A null
			// result means an empty path, a path that is not a URL, or a failed download.
			if (savePath == string.Empty)
			{
				if (callbackAction != null) callbackAction(null);
				return;
			}
			if (File.Exists(savePath) && fileLoadType == 0)
			{
				Texture2D tex = new Texture2D(4, 4, TextureFormatHelper.TextureFormat(), false, false);
				tex.LoadImage(HttpManager.LoadBinaryData(savePath), false);
				tex.Apply(true, false);
				if (callbackAction != null) callbackAction(tex);
			}
			else
			{
				if (savePath.IndexOf("http://") < 0 && savePath.IndexOf("https://") < 0)
				{
					if (callbackAction != null) callbackAction(null);
					return;
				}
				owner.StartCoroutine(UnityLoadRawTexture(fileLoadType, savePath, callbackAction));
			}
		}

		/// <summary>
		/// テクスチャ取得
		/// </summary>
		/// <param name="downloadUrl">URL Or パス</param>
		/// <param name="rawImageObject">Rawimageプレハブ化したもの</param>
		/// <param name="callbackAction">処理完了イベント</param>
		public void UrlLoadTexture(string downloadUrl, GameObject rawImageObject, bool isAlphaEnable = true, UnityAction<bool> callbackAction = null)
		{
			Debug.Log("UrlLoadTexture : " + downloadUrl);
			// Looks up ContentsSaveManager's cache by URL first. On a miss the download uses
			// fileLoadType 1, so UnityLoadTexture stores the bytes back in that cache.
			byte[] binaryData = ContentsSaveManager.ContentsLoad(downloadUrl);
			if (binaryData != null)
			{
				Texture2D tex = new Texture2D(4, 4, TextureFormatHelper.TextureFormat(), false, false);
				tex.LoadImage(binaryData);
				tex.Apply(true, true);
				rawImageObject.GetComponent<RawImage>().texture = tex;
				rawImageObject.GetComponent<RawImage>().enabled = true;
				if (isAlphaEnable) rawImageObject.GetComponent<RawImage>().color = new Color(1, 1, 1, 1);
				if (callbackAction != null) callbackAction(true);
			}
			else
			{
				owner.StartCoroutine(UnityLoadTexture(1, downloadUrl, rawImageObject, isAlphaEnable, callbackAction));
			}
		}

		#endregion download

		#region Func

		/// <summary>
		/// 画像リソースの取得
		/// </summary>
		/// <param name="downloadUrl">URL Or クエリ</param>
		/// <param name="rawImageObject">Rawimageプレハブ化したもの</param>
		/// <param name="callbackAction">処理完了イベント</param>
		private IEnumerator UnityLoadTexture(int fileLoadType, string downloadUrl, GameObject rawImageObject, bool isAlphaEnable = true, UnityAction<bool> callbackAction = null)
		{
			UnityWebRequest request = UnityWebRequest.Get(downloadUrl);
			yield return request.SendWebRequest();
			// On failure only the callback is told; the RawImage keeps whatever it showed before.
			if (request.isHttpError || request.isNetworkError || request.responseCode != 200)
			{
				Debug.LogError("UnityLoadTexture : " + downloadUrl + "\n" + request.error);
				if (callbackAction != null) callbackAction(false);
			}
			else
			{
				Texture2D tex = new Texture2D(4, 4, TextureFormatHelper.TextureFormat(), false, false);
				tex.LoadImage(request.downloadHandler.data);
				tex.Apply(true, true);
				rawImageObject.GetComponent<RawImage>().texture = tex;
				rawImageObject.GetComponent<RawImage>().enabled = true;
				if (isAlphaEnable) rawImageObject.GetComponent<RawImage>().color = new Color(1, 1, 1, 1);
				// The callback fires before the bytes are stored.
				if (callbackAction != null) callbackAction(true);

				// fileLoadType 0 writes the file to the local path derived from the URL; any other
				// value stores it in ContentsSaveManager under the same URL that UrlLoadTexture
				// looks up.
				if (fileLoadType == 0)
				{
					string savePath = EnvironmentManager.UrlToLocalPath(downloadUrl);
					File.WriteAllBytes(savePath, request.downloadHandler.data);
				}
				else
				{
					ContentsSaveManager.ContentsSave(downloadUrl, request.downloadHandler.data);
				}

			}
		}

		/// <summary>
		/// 画像リソースの取得
		/// </summary>
		/// <param name="downloadUrl">URL Or クエリ</param>
		/// <param name="callbackAction">処理完了イベント</param>
		private IEnumerator UnityLoadRawTexture(int fileLoadType, string downloadUrl, UnityAction<Texture2D> callbackAction = null)
		{
			Debug.Log("UnityLoadTexture : " + downloadUrl);
			UnityWebRequest request = UnityWebRequest.Get(downloadUrl);
			yield return request.SendWebRequest();
			if (request.isHttpError || request.isNetworkError || request.responseCode != 200)
			{
				Debug.LogError("UnityLoadTexture : " + request.error);
				if (callbackAction != null) callbackAction(null);
			}
			else
			{
				Texture2D tex = new Texture2D(4, 4, TextureFormatHelper.TextureFormat(), false, false);
				tex.LoadImage(request.downloadHandler.data);
				tex.Apply(true, false);
				if (callbackAction != null) callbackAction(tex);
				// Only fileLoadType 0 saves the download; any other value leaves nothing stored.
				if(fileLoadType == 0)
				{
					string savePath = EnvironmentManager.UrlToLocalPath(downloadUrl);
					File.WriteAllBytes(savePath, request.downloadHandler.data);
				}
			}
		}
		#endregion Func

		#endregion Texture load
	}
}
