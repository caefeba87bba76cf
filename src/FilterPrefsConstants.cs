/// <summary>
/// Groups distinct string keys, one each for the collection, strength, list, deck and profile
/// views. The keys are plain constants, so a caller must use the exact value.
/// </summary>
public static class FilterPrefsConstants
{
    public const string COLLECTION_CHARA = "CollectionChara";
    public const string COLLECTION_WEAPON = "CollectionWeapon";
    public const string COLLECTION_CHARASTORY = "CollectionCharaStory";
    /// <summary>
    /// The strength keys contain an underscore while the others do not, so a key cannot be rebuilt
    /// from a view name by one rule.
    /// </summary>
    public const string STRENGTH_CHARA = "Strength_Chara";
    public const string STRENGTH_CHARA_MAT = "Strength_CharaMat";
    public const string STRENGTH_CHARA_AWAKE = "Strength_CharaAwake";
    public const string STRENGTH_WEAPON = "Strength_Weapon";
    public const string STRENGTH_WEAPON_MAT = "Strength_WeapoMat";
    public const string STRENGTH_WEAPON_AWAKE = "Strength_WeaponAwake";
    public const string LIST_CHARA = "ListChara";
    public const string LIST_WEAPON = "ListWeapon";
    public const string DECK_CHARA = "DeckChara";
    public const string DECK_WEAPON = "DeckWeapon";
    public const string PROFILE_CHARA = "ProfileChara";
}
