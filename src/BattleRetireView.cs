/*
 * Confirmation panel for retiring from battle. Each time it is enabled the apply image is hidden,
 * so the first OnRetire tap only reveals it and the second tap acts. With a quest id set, that tap
 * posts a retire request with argument 5; without one it plays the game-over effect. OnCancel
 * tells the command view and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Entity;
using Manager;

public class BattleRetireView : SingletonMonoBehaviourFast<BattleRetireView> {
	
    [SerializeField]
    private GameObject _ApplyButton;

    [SerializeField]
    private GameObject _CancelButton;

    void OnEnable(){
        _ApplyButton.GetComponent<Image>().enabled = false;
        _CancelButton.GetComponent<Image>().enabled = true;
    }

    public void OnRetire(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);

        if(!_ApplyButton.GetComponent<Image>().enabled){
            _ApplyButton.GetComponent<Image>().enabled = true;
            _CancelButton.GetComponent<Image>().enabled = false;
        }else{
            if(ApiCommonDto._questId != null){
                BattleSceneManager.Instance.GetComponent<UserQuestRetireApi>().PostData(5);
            }else{
                BattleContinueView.Instance.GameOrverEffect();
            }
        }
    }

    public void OnCancel(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
        BattleCommondView.Instance.OnRetireCancel();
        this.gameObject.SetActive(false);
    }
 }
