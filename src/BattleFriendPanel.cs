/*
 * Fills the friend request panel from one FriendInfo: the four texts are copied as given from its
 * string fields, then the helper unit's icon is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using Entity;
using Manager;

/// <summary>
/// The result screen's friend request panel: the player whose unit helped in the quest.
/// </summary>
public class BattleFriendPanel : MonoBehaviour {

	[SerializeField]
	private GameObject _CharacterIcon;

	[SerializeField]
	private GameObject _UserName;

	[SerializeField]
	private GameObject _PlayerLv;

	[SerializeField]
	private GameObject _UnitName;

	[SerializeField]
	private GameObject _UnitLv;

	public void Init(UserInfoEntity.FriendInfo info){
		_UserName.GetComponent<Text>().text = info.user_name;
		_PlayerLv.GetComponent<Text>().text = info.player_lv;
		_UnitName.GetComponent<Text>().text = info.unit_name;
		_UnitLv.GetComponent<Text>().text = info.unit_lv;

		// The icon path is built from info.unit_id alone, and an HttpTextureManager made for this
		// panel loads the texture into _CharacterIcon.
		string iconPath = HttpManager.CreateContentsPath(0, (int)FileType.Unit, info.unit_id, ".png", info.unit_id, "_s");
		new HttpTextureManager(this).LoadTexture(0, iconPath, _CharacterIcon, true, null);
	}
}
