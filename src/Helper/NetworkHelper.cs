/*
 * Reports whether the device has any network route, as Unity's internetReachability sees it.
 */
using UnityEngine;

namespace Helper
{
    //ネットワーク状況確認
    public class NetworkHelper : MonoBehaviour
    {
        public static bool NetworkCheck()
        {
            var networkStatus = true;

            // Only NotReachable gives false; carrier data, local network and any other value keep
            // the default true.
            switch (Application.internetReachability)
            {
                case NetworkReachability.NotReachable:
                    Debug.Log("ネットワークには到達不可");
                    networkStatus = false;
                    break;

                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    break;

                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    break;
            }
            
            return networkStatus;
        }
    }
}
