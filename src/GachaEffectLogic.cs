/*
 * Turns a rarity id into random effect choices for a gacha result. GetHoldColor picks a single
 * color, and GetCardChangeColor builds an ordered list of card frame colors. Each method draws its
 * own number from 0 to 99 with Unity's Random.Range, so the two choices are independent of each
 * other. Higher rarities spread over more colors, and the card list ends in Blue for rarity 2, Red
 * for rarity 3 and Rainbow for rarity 4. Rarity ids outside 1 to 4 give White and an empty list,
 * and a non-numeric id makes int.Parse throw.
 */
using System.Collections.Generic;
using UnityEngine; 
/// <summary>
/// ガチャのエフェクトスクリプト
/// </summary>
public class GachaEffectLogic
{ 
    /// <summary>
    /// レアIDから演出で使う色を取得
    /// </summary>
    public GachaHoldColor GetHoldColor(string rareId)
    {
        GachaHoldColor gachaHoldColor = GachaHoldColor.White;
        // Integer Random.Range excludes its upper bound, so the value is 0 to 99 and each value
        // has a 1 in 100 chance.
        int randomIndex = Random.Range(0, 100);
        switch (int.Parse(rareId))
        {
            case 1:
                gachaHoldColor = GachaHoldColor.White;
       
                break;

            case 2:
                // 0 to 30 covers 31 values, so White comes up 31% of the time and Blue 69%.
                if (randomIndex <= 30)
                {
                    gachaHoldColor = GachaHoldColor.White;
                }
                else
                {
                    gachaHoldColor = GachaHoldColor.Blue;
                }
                break;

            case 3:
                // Bands for rarity 3: White 0-20 (21%), Blue 21-40 (20%), Green 41-70 (30%), Red
                // 71-99 (29%).
                if (randomIndex <= 20)
                {
                    gachaHoldColor = GachaHoldColor.White;
                }
                else if (randomIndex <= 40 && 20 < randomIndex)
                {
                    gachaHoldColor = GachaHoldColor.Blue;
                }
                else if (randomIndex <= 70 && 40 < randomIndex)
                {
                    gachaHoldColor = GachaHoldColor.Green;
                }
                else
                {
                    gachaHoldColor = GachaHoldColor.Red;
                }
                break;

            case 4:

                // Bands for rarity 4: White 0-20 (21%), Blue 21-35 (15%), Green 36-50 (15%), Red
                // 51-99 (49%).
                if (randomIndex <= 20)
                {
                    gachaHoldColor = GachaHoldColor.White;
                }
                else if (randomIndex <= 35 && 20 < randomIndex)
                {
                    gachaHoldColor = GachaHoldColor.Blue;
                }
                else if (randomIndex <= 50 && 35 < randomIndex)
                {
                    gachaHoldColor = GachaHoldColor.Green;
                }
                else
                {
                    gachaHoldColor = GachaHoldColor.Red;
                }
                break;

        }
        return gachaHoldColor;
    }

    /// <summary>
    /// レアリティからガチャカード裏切り替え回数を計算
    /// </summary>
    public List<GachaCardColor> GetCardChangeColor(string rareId)
    {
        // Stays empty for rarity ids other than 1 to 4.
        List<GachaCardColor> gachaCardColorList = new List<GachaCardColor>();
        int randomIndex = Random.Range(0, 100);
        switch(int.Parse(rareId))
        {
            case 1:
                gachaCardColorList.Add(GachaCardColor.White);
                break;

            case 2:
                // Blue alone for 0-30 (31%), otherwise White then Blue (69%).
                if(randomIndex <= 30)
                {
                    gachaCardColorList.Add(GachaCardColor.Blue);
                }
                else {
                    gachaCardColorList.Add(GachaCardColor.White);
                    gachaCardColorList.Add(GachaCardColor.Blue);
                }
                break;

            case 3:
                // Red alone 21%, Red Red 20%, Blue Red 30%, White Blue Red 29%.
                if (randomIndex <= 20)
                {
                    gachaCardColorList.Add(GachaCardColor.Red);
                }
                else if (randomIndex <= 40 && 20 < randomIndex)
                {
                    gachaCardColorList.Add(GachaCardColor.Red);
                    gachaCardColorList.Add(GachaCardColor.Red);
                    
                }
                else if (randomIndex <= 70 && 40 < randomIndex)
                {
                    gachaCardColorList.Add(GachaCardColor.Blue);
                    gachaCardColorList.Add(GachaCardColor.Red);
                    
                }
                else
                {
                    gachaCardColorList.Add(GachaCardColor.White);
                    gachaCardColorList.Add(GachaCardColor.Blue);
                    gachaCardColorList.Add(GachaCardColor.Red);
                    
                }
                break;

            case 4:
                // Rainbow alone for 0-14 (15%), Red Red Rainbow for 15-28 (14%), Blue Red Rainbow
                // for 29-52 (24%), White Red Rainbow for 53-76 (24%), White Blue Rainbow for 77-99
                // (23%).
                if (randomIndex <= 14)
                {
                    gachaCardColorList.Add(GachaCardColor.Rainbow);
                }
                else if (randomIndex <= 28 && 14 < randomIndex)
                {
                    gachaCardColorList.Add(GachaCardColor.Red);
                    gachaCardColorList.Add(GachaCardColor.Red);
                    gachaCardColorList.Add(GachaCardColor.Rainbow);
                }
                else if (randomIndex <= 52 && 28 < randomIndex)
                {
                    gachaCardColorList.Add(GachaCardColor.Blue);
                    gachaCardColorList.Add(GachaCardColor.Red);
                    gachaCardColorList.Add(GachaCardColor.Rainbow);
                }
                else if (randomIndex <= 76 && 52 < randomIndex)
                {
                    gachaCardColorList.Add(GachaCardColor.White);
                    gachaCardColorList.Add(GachaCardColor.Red);
                    gachaCardColorList.Add(GachaCardColor.Rainbow);
                }
                else
                {
                    gachaCardColorList.Add(GachaCardColor.White);
                    gachaCardColorList.Add(GachaCardColor.Blue);
                    gachaCardColorList.Add(GachaCardColor.Rainbow);
                }
        
                break;
        }

        return gachaCardColorList;
    }
}
