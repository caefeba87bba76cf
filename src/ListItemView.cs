/*
 * Displays one item row in a scrolling list. setData copies an item record into public string
 * fields and marks the row initialized. Refresh then writes the labels, icon and rarity frame, and
 * OnEnable triggers Refresh whenever the row is enabled. The icon comes from the scroll owner's
 * texture cache when one is assigned and holds the path; otherwise it is requested over HTTP.
 * SetIconMaterial and SetDefaultMaterial swap the icon material and restore the first one seen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListItemView : MonoBehaviour
{
	[SerializeField] Text item_name;
	[SerializeField] Text description;
	[SerializeField] Text item_count;
	[SerializeField] Text max_count;
	[SerializeField] Text gold;
	[SerializeField] Image frame;
	[SerializeField] string option;
	[SerializeField] GameObject image;

	public string _item_id;
	public string _item_type_id;
	public string _rarity;
	public string _item_name;
	public string _description;
	public string _item_count;
	public string _max_count;
	public string _gold;
	public string _sell_flag;
	public int _file_type_id;
	public string _image_id;

	/// <summary>
	/// Stays false until setData runs, so OnEnable on a fresh row draws nothing.
	/// </summary>
	bool initialized = false;
	Material defaultMaterial;
	ItemViewOnUpdateItem infinitScrollOwner;
	public ItemViewOnUpdateItem InfinitScrollOwner { set { this.infinitScrollOwner = value; } }

	public void Refresh(){
		// Refresh does nothing while the row is inactive or still has no data; the next OnEnable
		// redraws it.
		if(!this.gameObject.activeInHierarchy || !initialized){
			return;
		}
		if(item_name != null){
			item_name.text = _item_name;
		}
		if(description != null){
			description.text = _description;
		}
		if(item_count != null){
			// _item_count must parse as an integer. A count of zero or less clears the label
			// instead of showing "× 0".
			if (int.Parse(_item_count) > 0)
			{
				item_count.text = "× "+ _item_count;
			}
			else
			{
				item_count.text = string.Empty;
			}
		}
    	image.GetComponent<RawImage>().texture = null;
		image.GetComponent<RawImage>().color = new Color(1, 1, 1, 1);

		if (image != null)
		{
			//画像
			string contentsPath = Manager.HttpManager.CreateContentsPath(0, 40, _image_id, ".png");
            // The cache is keyed by the category "Item" plus the content path, so rows sharing an
            // image id reuse a single texture.
            if(infinitScrollOwner != null && infinitScrollOwner.ContainsTextureCash("Item", contentsPath)){
                image.GetComponent<RawImage>().texture = infinitScrollOwner.GetTextureCash("Item", contentsPath); 
                if(image.GetComponent<RawImage>().texture == null){
                    Debug.Log("ContainsTextureCash:" + contentsPath);
                }
            }else{
			    new Manager.HttpTextureManager(this).LoadTexture(0, contentsPath, image);
                // A texture is cached only when the RawImage already holds one at the moment
                // LoadTexture returns.
                if(infinitScrollOwner != null && image.GetComponent<RawImage>().texture != null){
                    infinitScrollOwner.AddTextureCash("Item", contentsPath, image.GetComponent<RawImage>().texture);
                }
            }    
		}

		//レアリティごとのフレーム
		if (frame != null){
			// The frame sprite name is "frame_" plus the rarity string, e.g. rarity "3" selects
			// "frame_3" from the common atlas.
			frame.sprite = Resources.GetSprite("MainTexture/Common/CommonAtlas", "frame_" + _rarity);
		}
	}

	void OnEnable()
	{
		Refresh();
	}

	public void setData(Entity.ItemEntity.ItemInfo _itemInfo)
	{
		_item_id = _itemInfo.item_id;
		_item_type_id = _itemInfo.item_type_id;
		_item_name = _itemInfo.item_name;
		_description = _itemInfo.description;
		_item_count = _itemInfo.item_count;
		_max_count = _itemInfo.max_count;
		_gold = _itemInfo.gold;
		_sell_flag = _itemInfo.sell_flag;
		_file_type_id = _itemInfo.file_type_id;
		_image_id = _itemInfo.image_id;
		_rarity = _itemInfo.rarity;
		initialized = true;
	}

	public void SetIconMaterial(Material mat){
		// The first material seen is captured only once, so repeated SetIconMaterial calls can
		// still be undone by SetDefaultMaterial.
		if (defaultMaterial == null){
			defaultMaterial = image.GetComponent<RawImage>().material;
		}
		image.GetComponent<RawImage>().material = mat;
	}

	public void SetDefaultMaterial(){
		if (defaultMaterial != null){
			image.GetComponent<RawImage>().material = defaultMaterial;
		}
	}
}
