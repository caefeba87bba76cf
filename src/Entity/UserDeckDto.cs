using System.Collections.Generic;
using Entity;

namespace Entity
{
    /// <summary>
    /// The deck replies: the whole deck screen (user_deck) and one edited deck.
    /// </summary>
    public class UserDeckDto
    {
        /// <summary>
        /// deck_list holds the parties in order, deck_id "1" first; unit_list and weapon_list are
        /// everything the player owns.
        /// </summary>
        [System.Serializable]
        public class UserDeckInfo
        {
            public UserInfoEntity.UserInfo user_info;
            public List<DeckEntity.DeckInfo> deck_list;
            public List<UnitEntity.UnitInfo> unit_list;
            public List<WeaponEntity.WeaponInfo> weapon_list;
        }

        /// <summary>
        /// The reply of a deck edit: the deck as it now stands.
        /// </summary>
        [System.Serializable]
        public class UpdateDeckInfo
        {
            public DeckEntity.DeckInfo deck_info;
        }
    }
}
