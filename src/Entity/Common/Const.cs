namespace Entity.Common
{
    /// <summary>
    /// The constants the quest screens read as Const.CONST.*, under the names those screens use;
    /// where the tree already holds a value (FileType, QuestStatus, PlayerPrefsConstants) they
    /// point at it.
    /// </summary>
    public static class Const
    {
        public static class CONST
        {
            /// <summary>
            /// The file_type_id of a reward or icon.
            /// </summary>
            public static class FILE_TYPE
            {
                public const int UNIT = (int)global::FileType.Unit;
                public const int WEAPON = (int)global::FileType.Weapon;
                public const int ITEM = (int)global::FileType.Item;
            }

            public static class FILE_EXTENSION
            {
                public const string IMAGE = ".png";
            }

            /// <summary>
            /// A chapter's or quest group's open_flag.
            /// </summary>
            public static class MAP_POINTER
            {
                public const string OPEN = "1";
                public const string CLOSE = "0";
            }

            public static class PLAYER_PREFERENCES_KEY
            {
                public const string QUEST_CHAPTER_ID = global::PlayerPrefsConstants.QUEST_CHAPTER_ID;
            }

            /// <summary>
            /// A quest's quest_status: locked, new, played, cleared.
            /// </summary>
            public static class QUEST_STATUS
            {
                public const int LOCK = (int)global::QuestStatus.NoOpen;
                public const int NEW = (int)global::QuestStatus.New;
                public const int NOMAL = (int)global::QuestStatus.Play;
                public const int CLEAR = (int)global::QuestStatus.Clear;
            }
        }
    }
}
