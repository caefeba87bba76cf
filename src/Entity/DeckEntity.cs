/*
 * Describes a deck as serializable data: its units as UnitEntity.UnitInfo entries, and its weapons
 * grouped by deck type, each group holding WeaponEntity.WeaponInfo entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Entity;

namespace Entity
{
    public class DeckEntity
    {
        [System.Serializable]
        public class DeckInfo
        {
            public string deck_id;
            public string total_param;
            public List<UnitEntity.UnitInfo> unit_list;
            public List<WeaponDeckInfo> weapon_deck_list;
        }

        [System.Serializable]
        public class WeaponDeckInfo
        {
            public string deck_type_id;
            public List<WeaponEntity.WeaponInfo> weapon_list;
        }
    }
}
