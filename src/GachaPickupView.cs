/*
 * Builds a strip of thumbnails for the current gacha's peeping list, made of PNG images or USM
 * movies, and shows the chosen entry in a large preview. Init destroys the old thumbnails and
 * starts loadPickUpImage. That coroutine creates one prefab per entry, counts each entry as
 * handled, waits until every entry is counted, and then shows the entry at _pickupIndex. Update
 * drives the CRI movie players: it starts or stops the preview according to _playMovie, and while
 * _firstLoad is set it starts thumbnail movies and pauses them once playing. Prev and Next wrap
 * around the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Entity;
using Manager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CRIWARE;

public class GachaPickupView : SingletonMonoBehaviourFast<GachaPickupView>
{
	
	private void Update()
	{
		// The preview player follows _playMovie: a stopped player is started when a movie should
		// play, and a playing one is stopped when it should not.
		if (this._PickupMovie != null && this._PickupMovie.activeSelf && this._PickupMovie.GetComponent<CriManaMovieControllerForUI>() != null)
		{
			CriManaMovieControllerForUI movieController = this._PickupMovie.GetComponent<CriManaMovieControllerForUI>();
			if (this._playMovie && movieController.player.status == CriMana.Player.Status.Stop)
			{
				movieController.player.Start();
			}
			else if (!this._playMovie && movieController.player.status == CriMana.Player.Status.Playing)
			{
				movieController.player.Stop();
			}
		}
		// _firstLoad is cleared as soon as any thumbnail reaches Playing. The loop still finishes
		// this frame, but no thumbnail is visited in later frames.
		if (this._firstLoad)
		{
			GameObject[] pickupItems = this._pickupItemList.ToArray();
			for (int i = 0; i < pickupItems.Length; i++)
			{
				if (pickupItems[i] != null && pickupItems[i].GetComponent<CriManaMovieControllerForUI>() != null)
				{
					CriManaMovieControllerForUI movieController = pickupItems[i].GetComponent<CriManaMovieControllerForUI>();
					if (movieController.player.status == CriMana.Player.Status.Stop)
					{
						movieController.player.Start();
					}
					else if (movieController.player.status == CriMana.Player.Status.Playing)
					{
						this._firstLoad = false;
						movieController.player.Pause(true);
					}
				}
			}
		}
	}

	
	public void Init()
	{
		GameObject[] pickupItems = this._pickupItemList.ToArray();
		for (int i = 0; i < pickupItems.Length; i++)
		{
			UnityEngine.Object.Destroy(pickupItems[i]);
		}
		this._firstLoad = false;
		this._playMovie = false;
		this._pickupIndex = 0;
		this._pickupItemList = new List<GameObject>();
		this._PickupMovie.SetActive(false);
		this._PickupArrow.SetActive(false);
		base.StartCoroutine(this.loadPickUpImage());
	}

	private IEnumerator loadPickUpImage()
	{
		// loadCount goes up once per entry, whether the entry loaded, failed, was destroyed or has
		// an unknown extension, so the WaitUntil below can end. indexCount also advances for every
		// entry, so a thumbnail's index matches its position in gacha_peeping_list.
		int loadCount = 0;
		int indexCount = 0;
		foreach (UserGachaDto.PeepngInfo gachaPickup in ApiCommonDto.userGachaInfo.gacha_peeping_list)
		{
			if (gachaPickup.extention == ".png")
			{
				GameObject pickup = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Gacha/PickupItemImage")) as GameObject;
				// A fresh local for each iteration makes each click closure capture its own index
				// rather than the shared counter.
				int index = indexCount;
				pickup.GetComponent<Button>().onClick.AddListener(delegate()
				{
					this.OnActivePickUp(index);
				});
				pickup.SetActive(true);
				pickup.transform.SetParent(this._PickupItemList.transform, false);
				this._pickupItemList.Add(pickup);
				// PNG entries are counted when the load callback fires, whether it succeeded or
				// not.
				this.loadImage(gachaPickup, pickup, delegate(bool isSuccess)
				{
					loadCount++;
				});
			}
			else if (gachaPickup.extention == ".usm")
			{
				GameObject pickup2 = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Gacha/PickupItemMovie")) as GameObject;
				int i = indexCount;
				pickup2.GetComponent<Button>().onClick.AddListener(delegate()
				{
					this.OnActivePickUp(i);
				});
				pickup2.SetActive(true);
				string text = HttpManager.CreateContentsPath(0, gachaPickup.file_type_id, gachaPickup.file_name, ".usm", gachaPickup.sub_folder, string.Empty);
				if (text != string.Empty)
				{
					pickup2.GetComponent<CriManaMovieControllerForUI>().moviePath = text;
					pickup2.GetComponent<CriManaMovieControllerForUI>().enabled = true;
					pickup2.transform.SetParent(this._PickupItemList.transform, false);
					this._pickupItemList.Add(pickup2);
					// Movie entries are counted at once, without waiting for the movie to load.
					loadCount++;
				}
				else
				{
					UnityEngine.Object.Destroy(pickup2);
					loadCount++;
				}
			}
			else
			{
				loadCount++;
			}
			indexCount++;
		}
		yield return new WaitUntil(() => loadCount >= ApiCommonDto.userGachaInfo.gacha_peeping_list.Count);
		this._firstLoad = true;
		// The navigation arrows appear only when there are two or more entries.
		if (2 <= ApiCommonDto.userGachaInfo.gacha_peeping_list.Count)
		{
			this._PickupArrow.SetActive(true);
		}
		this.SetActivePickUp();
		yield break;
	}

	
	public void OnClickToPrev()
	{
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
		// Prev wraps: with 3 entries, Prev from index 0 goes to 2.
		if (this._pickupIndex == 0)
		{
			this._pickupIndex = ApiCommonDto.userGachaInfo.gacha_peeping_list.Count - 1;
		}
		else
		{
			this._pickupIndex--;
		}
		this.SetActivePickUp();
	}

	
	public void OnClickToNext()
	{
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
		// Next wraps: with 3 entries, Next from index 2 goes to 0.
		if (this._pickupIndex == ApiCommonDto.userGachaInfo.gacha_peeping_list.Count - 1)
		{
			this._pickupIndex = 0;
		}
		else
		{
			this._pickupIndex++;
		}
		this.SetActivePickUp();
	}

	
	public void OnActivePickUp(int index)
	{
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
		this._pickupIndex = index;
		this.SetActivePickUp();
	}

	
	/// <summary>
	/// Hides the preview image (alpha 0, texture null), disables the movie controller and clears
	/// _playMovie. It then loads a PNG into the preview, or for a USM stops the player, sets the
	/// new file, re-enables the controller and sets _playMovie so that Update starts playback.
	/// </summary>
	public void SetActivePickUp()
	{
		UserGachaDto.PeepngInfo peepngInfo = ApiCommonDto.userGachaInfo.gacha_peeping_list[this._pickupIndex];
		this._playMovie = false;
		this._PickupImage.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 0f);
		this._PickupImage.GetComponent<RawImage>().texture = null;
		this._PickupMovie.GetComponent<CriManaMovieControllerForUI>().enabled = false;
		if (peepngInfo.extention == ".png")
		{
			this.loadImage(peepngInfo, this._PickupImage, delegate(bool isSuccess)
			{
			});
		}
		else if (peepngInfo.extention == ".usm")
		{
			string text = HttpManager.CreateContentsPath(0, peepngInfo.file_type_id, peepngInfo.file_name, ".usm", peepngInfo.sub_folder, string.Empty);
			if (text != string.Empty)
			{
				this._PickupMovie.SetActive(true);
				this._PickupMovie.GetComponent<CriManaMovieControllerForUI>().player.Stop();
				this._PickupMovie.GetComponent<CriManaMovieControllerForUI>().player.SetFile(null, text, CriMana.Player.SetMode.New);
				this._PickupMovie.GetComponent<CriManaMovieControllerForUI>().enabled = true;
				this._playMovie = true;
			}
		}
	}

	
	/// <summary>
	/// Closing the overlay hides this view and clears both the image and the movie preview,
	/// stopping the player.
	/// </summary>
	public void OnClickOverlay()
	{
		base.gameObject.SetActive(false);
		this._PickupImage.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 0f);
		this._PickupImage.GetComponent<RawImage>().texture = null;
		this._PickupMovie.GetComponent<Image>().enabled = false;
		this._PickupMovie.GetComponent<CriManaMovieControllerForUI>().enabled = false;
		this._PickupMovie.GetComponent<CriManaMovieControllerForUI>().player.Stop();
	}

	
	/// <summary>
	/// The callback receives false when no group id is present; otherwise HttpTextureManager
	/// receives it along with the load.
	/// </summary>
	private void loadImage(UserGachaDto.PeepngInfo gachaPickup, GameObject imageObject, UnityAction<bool> callback)
	{
		// An entry without a group id loads nothing and reports failure to its callback.
		if (string.IsNullOrEmpty(gachaPickup.gacha_group_id))
		{
			callback(false);
			return;
		}
		string url = HttpManager.CreateContentsPath(1, gachaPickup.file_type_id, gachaPickup.file_name, ".png", gachaPickup.sub_folder, string.Empty);
		new HttpTextureManager(this).UrlLoadTexture(url, imageObject, true, callback);
	}

	
	[SerializeField]
	private GameObject _PickupImage;

	
	[SerializeField]
	private GameObject _PickupMovie;

	
	[SerializeField]
	private GameObject _PickupItemList;

	
	[SerializeField]
	private GameObject _PickupArrow;

	
	 
	/// <summary>
	/// Holds the thumbnail objects in the order they were created, so Init can destroy them.
	/// </summary>
	private List<GameObject> _pickupItemList = new List<GameObject>();

	/// <summary>
	/// Set once all entries are counted; while true, Update primes the thumbnail movies.
	/// </summary>
	private bool _firstLoad;

	
	/// <summary>
	/// Tells Update whether the preview movie should be playing.
	/// </summary>
	private bool _playMovie;

	
	/// <summary>
	/// Index into gacha_peeping_list of the entry shown in the preview.
	/// </summary>
	private int _pickupIndex;
}
