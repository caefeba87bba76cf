/*
 * A singleton battle component that hands other code its own GameObject and that object's current
 * local position.
 */
using UnityEngine;

public class BattleMonsterCenter : SingletonMonoBehaviourFast<BattleMonsterCenter>{

    public BattleMonsterCenter(){
    }

    public GameObject GameObject(){
        return this.gameObject;
    }

    /// <summary>
    /// ゲームオブジェクトの現在のローカルポジションの参照.
    /// </summary>
    public Vector3 LocalPosition(){
        return this.gameObject.transform.localPosition;
    }
}
