/*
 * Builds a placed item's GameObject through the asset bundle manager and attaches one controller
 * component, chosen from the item data's type flags. A nest also becomes the breed manager's
 * current nest, and its data is registered by user item id only if that id is not already present.
 * The controller receives the item data before initItemSettings runs.
 */
using data;
using manager;
using UnityEngine;

namespace item
{
	public class ItemFactory
	{
		private static readonly Vector3 chestPos = new Vector3(650, 0, 130);
		public static ItemFactory instance;

		private ItemFactory()
		{
		}
		
		/// <summary>
		/// Creates the single shared instance lazily on the first call.
		/// </summary>
		public static ItemFactory getInstance ()
		{
			if (instance == null) {
				instance = new ItemFactory ();
			}
			return instance;
		}
		
		public GameObject Create( ItemData itemData ) 
		{
			GameObject obj = AssetBundleManager.GetInstance().createItem(itemData);
			ItemController itemController;
			// The flags are tested in this order and the first true one wins, so an item marked
			// both feed and nest gets a FeederItem. When no flag is true, a plain ItemController
			// is attached.
			if (itemData.isFeed){
				itemController = obj.AddComponent<FeederItem>();	
			} else if (itemData.isTypeProducer){
				itemController = obj.AddComponent<ProducerItem>();		
			} else if (itemData.isBirdHouse){
				itemController = obj.AddComponent<BirdHouseItem>();
			} else if (itemData.isTypeNest){
				itemController = obj.AddComponent<Nest>();
				QuestsBreedManager.GetInstance().nest = obj.GetComponent<Nest>();
				if (!QuestsBreedManager.GetInstance().nestsDatas.ContainsKey(itemData.userItemId)){
					QuestsBreedManager.GetInstance().nestsDatas.Add(itemData.userItemId, itemData);
				}
			} else if (itemData.isWallItem){
				itemController = obj.AddComponent<WallItem>();
			} else if (itemData.isTypeTV){
				itemController = obj.AddComponent<TVItem>();
			} else if (itemData.isTypeUnderItem){
				itemController = obj.AddComponent<BeddingItem>();
			} else if (itemData.isTypeBed){
				itemController = obj.AddComponent<BedItem>();
			} else if (itemData.isTypeSofa){
				itemController = obj.AddComponent<SofaItem>();
			} else{
				itemController = obj.AddComponent<ItemController>();	
			}
			itemController.itemData = itemData;
			itemController.initItemSettings();
			return obj;
		}

		public GameObject CreateChestItem(bool isChestEmpty)
		{
			return null;
		}
	}
}
