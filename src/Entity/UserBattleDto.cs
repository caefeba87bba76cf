namespace Entity
{
    /// <summary>
    /// The quest start reply: the battle to play.
    /// </summary>
    public class UserBattleDto
    {
        [System.Serializable]
        public class BattleInfo
        {
            public BattleViewInfo view_info;
        }

        [System.Serializable]
        public class BattleViewInfo
        {
            public BattleStatus battleStatus;
            public string wave_start_story_id;
            public int clear_count;
        }
    }
}
