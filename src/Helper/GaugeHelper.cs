/*
 * Scales a gauge to a value's share of its maximum, or shrinks a current gauge by the share that a
 * difference takes of its own maximum.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Helper
{
    public class GaugeHelper : MonoBehaviour
    {	
        //ゲージ量算出(num:バトルオススメ値,maxNum:バトル上最大値)
        public static float GaugeSize(float maxGaugeSize,float num,float maxNum)
        {
            return maxGaugeSize * (num / maxNum);
        }
        //ゲージ更新算出(maxGaugeSize:ゲージ最大値,num:差分の量,maxNum:差分の最大値)
        public static float GaugeSize(float nowSize,float maxGaugeSize, float num, float maxNum)
        {
            // Example: nowSize 50, maxGaugeSize 100, num 10, maxNum 40 gives 100 * (0.5 - 0.25) =
            // 25.
            return maxGaugeSize * ((nowSize / maxGaugeSize) - (num / maxNum));
        }
    }
}
