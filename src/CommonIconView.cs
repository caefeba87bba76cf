/*
 * Fills one icon prefab for a unit, weapon or item. The main image is downloaded through
 * HttpTextureManager from a path built by HttpManager.CreateContentsPath, and the frame, rarity,
 * awakening and attribute overlays are set from sprite atlases looked up by name. The unit and
 * weapon methods build the path the same way and differ only in its second argument; items pass
 * another value and no suffix. Many child objects are null-checked, so the script can serve
 * prefabs that lack some of them. SetGray depends on which overlays a Set…Icon call activated, so
 * it belongs after that call.
 */
using UnityEngine;
using UnityEngine.UI;
using Manager;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// キャラクター表示クラス
/// </summary>
public class CommonIconView : MonoBehaviour
{
    [SerializeField] GameObject _Icon;
    [SerializeField] GameObject _Frame;
    [SerializeField] GameObject _Rarity;
    [SerializeField] GameObject _RarityIcon;
    [SerializeField] GameObject _Attribute;
    [SerializeField] GameObject _Level;
    [SerializeField] GameObject _LevelValue;

    /// <summary>
    /// ユニットアイコンの生成
    /// </summary>
    public void SetUnitIcon( string iconId, string rarity, string attributeId, string awakRank = null, bool isAlphaEnable = true )
    {
        // キャラクターアイコンを反映
        var unitIconPath = HttpManager.CreateContentsPath( 0, 10, iconId, ".png", iconId, "_s" );
        // A new HttpTextureManager bound to this component loads the image into _Icon.
        new HttpTextureManager( this ).LoadTexture( 0, unitIconPath, _Icon, isAlphaEnable );

        // レアリティを反映
        if( _Frame != null )
        {
            // The sprite name is frame_ plus the rarity string, e.g. rarity 3 looks up frame_3.
            _Frame.GetComponent<Image>().sprite = Resources.GetSprite( "MainTexture/Common/CommonAtlas", "frame_" + rarity );

            // The frame is activated only when the atlas had a sprite of that name; otherwise its
            // active state is left as it was.
            if( _Frame.GetComponent<Image>().sprite != null )
            {
                _Frame.SetActive( true );
            }
        }
        
        // レアリティを反映
        if( _RarityIcon != null )
        {
            // Hiding first means a rarity with no matching sprite leaves the badge hidden.
            _RarityIcon.SetActive( false );
            _RarityIcon.GetComponent<Image>().sprite = Resources.GetSprite( "MainTexture/Common/CommonAtlas", "rare_" + rarity );

            if( _RarityIcon.GetComponent<Image>().sprite != null )
            {
                _RarityIcon.SetActive( true );
                // Sizing the RectTransform to the sprite's texture rect shows the badge at its
                // native pixel size.
                Vector2 size = new Vector2( _RarityIcon.GetComponent<Image>().sprite.textureRect.width, _RarityIcon.GetComponent<Image>().sprite.textureRect.height );
                _RarityIcon.GetComponent<Image>().rectTransform.sizeDelta = size;
            }
        }

        // 覚醒状態を反映
        if( awakRank != null && _Rarity != null )
        {
            // The awakening frame and attribute icon are only turned on here, never off, so a
            // reused view keeps them when awakRank or attributeId is null.
            _Rarity.GetComponent<Image>().sprite = Resources.GetSprite( "MainTexture/Common/CommonAtlas", "frame_rare_" + awakRank );
            _Rarity.SetActive( true );
        }

        // 属性を反映
        if( attributeId != null && _Attribute != null )
        {
            _Attribute.GetComponent<Image>().sprite = Resources.GetSprite( "MainTexture/Common/AttributeAtlas", "global_attribute_" + attributeId );
            _Attribute.SetActive( true );
        }


    }

    /// <summary>
    /// 武器アイコンの生成
    /// </summary>
    public void SetWeaponIcon( string iconId, string rarity, string attributeId, string awakRank = null, bool isAlphaEnable = true )
    {
        
        // 武器アイコンを反映
        var weaponIconPath = HttpManager.CreateContentsPath( 0, 30, iconId, ".png", iconId, "_s" );
        new HttpTextureManager( this ).LoadTexture( 0, weaponIconPath, _Icon, isAlphaEnable );

        // フレームを反映
        if( _Frame != null )
        {
            _Frame.GetComponent<Image>().sprite = Resources.GetSprite( "MainTexture/Common/CommonAtlas", "frame_" + rarity );

            if( _Frame.GetComponent<Image>().sprite != null )
            {
                _Frame.SetActive( true );
            }
        }
        
        // レアリティを反映
        if( _RarityIcon != null )
        {
            _RarityIcon.SetActive( false );
            _RarityIcon.GetComponent<Image>().sprite = Resources.GetSprite( "MainTexture/Common/CommonAtlas", "rare_" + rarity );

            if( _RarityIcon.GetComponent<Image>().sprite != null )
            {
                _RarityIcon.SetActive( true );
                Vector2 size = new Vector2( _RarityIcon.GetComponent<Image>().sprite.textureRect.width, _RarityIcon.GetComponent<Image>().sprite.textureRect.height );
                _RarityIcon.GetComponent<Image>().rectTransform.sizeDelta = size;
            }
        }

        // 覚醒状態を反映
        if( awakRank != null )
        {
            // Unlike the unit version, _Rarity here and _Attribute below are not null-checked, so
            // a weapon prefab needs both assigned whenever awakRank or attributeId is given.
            _Rarity.GetComponent<Image>().sprite = Resources.GetSprite( "MainTexture/Common/CommonAtlas", "frame_rare_" + awakRank );
            _Rarity.SetActive( true );
        }

        // 属性を反映
        if( attributeId != null )
        {
            _Attribute.GetComponent<Image>().sprite = Resources.GetSprite( "MainTexture/Common/AttributeAtlas", "global_attribute_" + attributeId );
            _Attribute.SetActive( true );
        }
    }

    /// <summary>
    /// アイテムアイコンの生成
    /// </summary>
    public void SetItemIcon( string iconId, string rarity, bool isAlphaEnable = true )
    {
        if( _Rarity != null )
        {
            // Items have no awakening or attribute, so these overlays are hidden in case an
            // earlier unit or weapon call turned them on.
            _Rarity.SetActive( false );
        }

        if( _Attribute != null )
        {
            _Attribute.SetActive( false );
        }

        // アイテムのアイコンを反映
        var weaponIconPath = HttpManager.CreateContentsPath( 0, 40, iconId, ".png", string.Empty, string.Empty );
        new HttpTextureManager( this ).LoadTexture( 0, weaponIconPath, _Icon,isAlphaEnable );

        // Only an empty string is replaced, so the frame falls back to frame_1.
        if( rarity == string.Empty )
        {
            rarity = "1";
        }

        // レアリティを反映
        _Frame.GetComponent<Image>().sprite = Resources.GetSprite( "MainTexture/Common/CommonAtlas", "frame_" + rarity );
        // Unlike the other methods, _Frame must be assigned here, and it is shown even if no
        // sprite matched.
        _Frame.SetActive( true );
    }

    /// <summary>
    /// レベルを表示
    /// </summary>
    public void SetLevel( string level )
    {
        // Only _Level is checked, but _LevelValue is written too, so both must be assigned
        // together.
        if( _Level != null )
        {
            _LevelValue.GetComponent<Text>().text = level;
            _Level.SetActive( true );
        }
    }


    /// <summary>
    /// グレーアウトにする
    /// </summary>
    public void SetGray()
    {

        // _Icon must carry a RawImage. Of the overlays, only those currently active get the gray
        // material; the rarity badge and level are left unchanged.
        _Icon.GetComponent<RawImage>().material = Resources.Load( "Material/DefultGray" ) as Material;

        if( _Attribute != null && _Attribute.activeSelf )
        {
            _Attribute.GetComponent<Image>().material = Resources.Load( "Material/DefultGray" ) as Material;
        }

        if( _Rarity != null && _Rarity.activeSelf )
        {
            _Rarity.GetComponent<Image>().material = Resources.Load( "Material/DefultGray" ) as Material;
        }

        if( _Frame != null && _Frame.activeSelf )
        {
            _Frame.GetComponent<Image>().material = Resources.Load( "Material/DefultGray" ) as Material;
        }

    }

}
