/*
 * Holds the effect data for one gacha result. Init takes the result's rarity string and uses
 * GachaEffectLogic to draw a hold color and a card color sequence, then records the rarity grade.
 * Init also hides the focus image, which ShowFocus and HideFocus switch on and off afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
public class GachaEffectCircleItem : MonoBehaviour
{
    [SerializeField]
    GameObject _FocusImage;

    /// <summary>
    /// ガチャ色種類
    /// </summary>
    public GachaHoldColor _GachaHoldColor;

    /// <summary>
    /// カードの切り替え回数
    /// </summary>
    public List<GachaCardColor> _GachaCardColorList;

    /// <summary>
    /// レアリティの種類
    /// </summary>
    public GachaRarityType _GachaRarityType;

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init(int gachaIndex,Entity.UserGachaDto.GachaExecInfo gachaExecInfo)
    {
        var logic = new GachaEffectLogic();
        
        _GachaHoldColor = logic.GetHoldColor(gachaExecInfo.rarity);

        _GachaCardColorList = logic.GetCardChangeColor(gachaExecInfo.rarity);

        // Rarity 1 to 4 maps to N, R, SR and SSR; any other number leaves the field unchanged, and
        // a non-numeric string makes int.Parse throw.
        switch (int.Parse(gachaExecInfo.rarity))
        {
            case 1:
                _GachaRarityType = GachaRarityType.N;
                break;

            case 2:
                _GachaRarityType = GachaRarityType.R;
                break;
         
            case 3:
                _GachaRarityType = GachaRarityType.SR;
                break;
          
            case 4:
                _GachaRarityType = GachaRarityType.SSR;
                break;
        }

        HideFocus();
    }

    /// <summary>
    /// フォーカス画像を表示
    /// </summary>
    public void ShowFocus()
    {
        _FocusImage.SetActive(true);
    }

    /// <summary>
    /// フォーカス画像を非表示
    /// </summary>
    public void HideFocus()
    {
        _FocusImage.SetActive(false);
    }
}
