/*
 * Drives one home banner tile. Init stores the banner record and either loads its image from the
 * URL or hides the RawImage. A tap passes the stored type and link to CommonLink.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using Manager;

public class HomeBannerPanel : MonoBehaviour
{

	Entity.UserHomeDto.BannerInfo _info = null;

	public void Init(Entity.UserHomeDto.BannerInfo info)
	{

		_info = info;

		if(info.load_url != string.Empty){
			//画像読み込み
			new HttpTextureManager(this).UrlLoadTexture(info.load_url, this.gameObject, true, (bool success) => {
			});
		}else{
			//画像なしの場合 画像を消す
			GetComponent<RawImage>().enabled = false;
		}
	}

	public void OnTapToScene()
	{
		// Reads _info, which only Init sets, so Init must run before a tap.
		SingletonMonoBehaviourFast<CommonLink>.Instance.LinkButton(_info.banner_type_id,_info.link_url);
	}

	public void MoveNextBanner(){
		SingletonMonoBehaviourFast<HomeView>.Instance.MoveNextBanner();
	}
}
