/*
 * Fills one reward panel. receive_type_id 1 shows the first-reward badge, 7 shows the completion
 * badge, and any other value shows neither. The count is shown as "x" followed by reward_count.
 */
using UnityEngine;
using UnityEngine.UI;
using Entity;

public class BattleRewardPanel : MonoBehaviour {

    [SerializeField]
    private GameObject _FirstReward;

    [SerializeField]
    private GameObject _CompReward;

    [SerializeField]
    private GameObject _ItemCount;

	/// <summary>
	/// 報酬の初期化.
	/// </summary>
    public void Init(RewardEntity.RewardInfo rewardInfo){
        if(rewardInfo.receive_type_id == 1){
            _FirstReward.SetActive(true);
        }else if (rewardInfo.receive_type_id == 7){
            _CompReward.SetActive(true);
        }

        _ItemCount.GetComponent<Text>().text = "x" + rewardInfo.reward_count;
    }
}
