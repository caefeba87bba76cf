/*
 * Defines RewardInfo, one serializable reward record that the mission, login-bonus and
 * event-ranking types reuse.
 */
using UnityEngine;
using Entity;

namespace Entity
{
    public class RewardEntity
    {
        [System.Serializable]
        public class RewardInfo
        {
            public string reward_name;
            public string reward_count;
            public int file_type_id;
            public string image_id;
            public int receive_type_id;
            public string rarity;
            public string attribute_id;
        }
    }
}
