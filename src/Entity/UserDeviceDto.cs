/*
 * Serializable reply classes whose public field names are the JSON keys they map to; ApiCommonDto
 * keeps the last DeviceInfo and DataCopyInfo in static fields for later screens.
 */
using System.Collections.Generic;

namespace Entity
{
    /// <summary>
    /// The device log-in, data transfer, browser start-up and inquiry reply shapes.
    /// </summary>
    public class UserDeviceDto
    {
        [System.Serializable]
        public class DeviceInfo
        {
            public string user_id;
            /// <summary>
            /// This is the only numeric field in these classes; every other id arrives as text.
            /// </summary>
            public int tutorial_id;
            public string play_id;
            public List<PaymentEntity.PaymentInfo> payment_list;
        }

        [System.Serializable]
        public class DataCopyInfo
        {
            public string trancefar_id;
            public string pass;
        }

        [System.Serializable]
        public class WebGLInfo
        {
            public string sub_platform_id;
            public string torvatra_user_id;
            public string torvatra_app_id;
            public string mbg_user_id;
            public string mbg_app_id;
            public string hng_user_id;
            public string hng_app_id;
            public string nickname;
            public string mobile_flag;
        }

        [System.Serializable]
        public class InquryInfo
        {
            public string response_text;
        }
    }
}
