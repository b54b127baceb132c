/*
 * Keeps the player's inventory of birds, items and room themes (model, wall, floor, ceiling) in
 * one shared instance, and moves things between that inventory and the current cage. Moves and
 * sales are sent to the server through HttpClientManager. Only when the JSON reply has status "ok"
 * does the success handler, run through scene.RunOnMainThread, change the local lists, the
 * ShopDataManager inventory lists, the cage data and the shop dialog. The private lists hold owned
 * records per category, while the public maps group records by catalog id for counting and lookup.
 * Themes are swapped rather than removed: the cage's current theme of that type goes back into
 * inventory and the chosen one is applied, after its asset bundle is loaded if needed.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using data;
using item;

namespace manager {
	public class InventoryManager
	{
		/// <summary>
		/// Type strings sent as the first argument of SetInventoryFlag; birds are sent as
		/// "creature".
		/// </summary>
		public static readonly string TYPE_BIRD = "creature";
		public static readonly string TYPE_ITEM = "item";
		public static readonly string TYPE_THEME = "theme";
        /// <summary>
        /// Flag sent to SetInventoryFlag when a bird or item is put into inventory.
        /// </summary>
        public static readonly int FLAG_VALUE_PUT = 1;
        /// <summary>
        /// Never assigned, so it holds the int default 0; sent when a bird, item or theme is taken
        /// out of inventory.
        /// </summary>
        public static readonly int FLAG_VALUE_SUBTRACT;

        /// <summary>
        /// Groups owned items by catalog itemId, one ItemData per owned copy, so the list length is
        /// the count that getItemsCountByItemId returns. RemoveItemFromMap deletes the key rather
        /// than leave a one-element list to empty.
        /// </summary>
        public IDictionary<string, List<ItemData>> itemId_userItemId_map = new Dictionary<string, List<ItemData>>();
        /// <summary>
        /// Same grouping for themes, keyed by themeId, with one map per theme type.
        /// </summary>
        public IDictionary<string, List<ThemeData>> themeModelID_model_map = new Dictionary<string, List<ThemeData>>();
        public IDictionary<string, List<ThemeData>> themeWallID_wall_map = new Dictionary<string, List<ThemeData>>();
        public IDictionary<string, List<ThemeData>> themeFloorID_floor_map = new Dictionary<string, List<ThemeData>>();
        public IDictionary<string, List<ThemeData>> themeCeilingID_celing_map = new Dictionary<string, List<ThemeData>>();

        private InventoryManager()
		{
			// Caches the scene for the success handlers, which reach it through the static field.
			scene = GameScene.instance;
		}
		
		private static InventoryManager instance;

		/// <summary>
		/// Reassigned on every GetInstance call, so handlers that run later use the
		/// GameScene.instance seen at the most recent GetInstance, not necessarily the one at
		/// construction.
		/// </summary>
		public static GameScene scene;

		/// <summary>
		/// Lazily creates the single instance; scene is refreshed first on each call, even when the
		/// instance already exists.
		/// </summary>
		public static InventoryManager  GetInstance()
		{
			scene = GameScene.instance;
			
			if(instance == null)
            {
                instance = new InventoryManager();
            }
			return instance;
		}

		/// <summary>
		/// The next GetInstance then builds a fresh instance with empty lists and maps; code still
		/// holding the old instance keeps working on the old lists.
		/// </summary>
		public static void  ClearInstance()
		{
			instance = null;
		}

		/// <summary>
		/// Local inventory per category. These lists are separate from ShopDataManager's inventory
		/// lists: the add paths and removeCreatureData update both, while the other remove and sell
		/// paths update only these.
		/// </summary>
		private List<BirdData> creaturesList = new List<BirdData>(); 
		private List<ItemData> itemsList = new List<ItemData>();
		private List<ThemeData> modelsList = new List<ThemeData>();
		private List<ThemeData> wallsList = new List<ThemeData>();
		private List<ThemeData> ceilingsList = new List<ThemeData>();
		private List<ThemeData> floorsList = new List<ThemeData>();
		
		
		
		private readonly string NO_USER_ITEM_ID = "0";

		/// <summary>
		/// Asks the server to flag the bird as in inventory for the current cage. The local move
		/// happens only in the success handler, so a reply whose status is not "ok" leaves the bird
		/// in the cage and the scene.
		/// </summary>
		public void  addCreatureToInventory(BirdData birdData)
		{
			if(birdData!=null)
			{
				HttpClientManager.RequestObject request = new HttpClientManager.RequestObject();
				request.onSuccess+= delegate (System.Object jsonObject) 
				{	

					scene.RunOnMainThread(new GlobalScene.Runnable(()=>
					                                               {
                        DialogManager.GetInstance().HideLoadingScreen();

                        // The reply is expected to be a parsed JSON object usable as an
                        // IDictionary; any other type would throw InvalidCastException here.
                        IDictionary dictionary = (IDictionary)jsonObject;

						if(dictionary["status"].ToString().Equals("ok"))
						{
							// The data move comes first, then the scene object is removed by its
							// userBirdId.
							addCreatureDataToInventory(birdData);
							scene.RemoveBirdById(birdData.userBirdId);
							util.Util.ShowToastMassage(StringsConstants.SUCCESSFULLY_MOVED_TO,  Color.white, util.UtilConstants.TOAST_TIME);
						}

					}));

				};
				
				// The third argument is empty for birds and items; only theme swaps pass the id of
				// the theme being replaced.
				HttpClientManager.getInstance().SetInventoryFlag(TYPE_BIRD, birdData.userBirdId, string.Empty, FLAG_VALUE_PUT, DataManager.GetInstanse().GetUserCurCage().userCageId, request);
			}
		}
		
		/// <summary>
		/// Moves a bird record without contacting the server: added to the local list and to
		/// ShopDataManager.inventoryBirds, removed from the current cage's birdDataList.
		/// </summary>
		public void  addCreatureDataToInventory(BirdData birdData)
		{
			creaturesList.Add(birdData);
			ShopDataManager.GetInstance().inventoryBirds.Add(birdData);
			DataManager.GetInstanse().GetUserCurCage().birdDataList.Remove(birdData);
		}
		
		/// <summary>
		/// Same move as addCreatureDataToInventory for items, using inventoryItems and the cage's
		/// itemDataList.
		/// </summary>
		public void  addItemDataToInventory(ItemData itmData)
		{
			itemsList.Add(itmData);
			ShopDataManager.GetInstance().inventoryItems.Add(itmData);
			DataManager.GetInstanse().GetUserCurCage().itemDataList.Remove(itmData);
		}
		
		
		
		/// <summary>
		/// Sends flag 0 to take the bird out of inventory. On "ok" the bird is added back to the
		/// scene, with its resources downloaded if needed; BirdDownloadSuccess finishes the move
		/// after that completes, so the bird stays in creaturesList until then.
		/// </summary>
		public void  RemoveCreatureFromInventory(BirdData birdData)
		{
			if(birdData!=null)
			{
				HttpClientManager.RequestObject request = new HttpClientManager.RequestObject();
				request.onSuccess+= delegate (System.Object jsonObject) 
				{	
					scene.RunOnMainThread(new GlobalScene.Runnable(()=>
					                                               {

                        IDictionary dictionary = (IDictionary)jsonObject;

                        if (dictionary["status"].ToString().Equals("ok"))
                        {
                            scene.AddBirdByDataWithResourceDownload(birdData, new GameScene.BirdResourcesDownloadCompleted(BirdDownloadSuccess), true);
                        }
                    }));
				};
				
				HttpClientManager.getInstance().SetInventoryFlag(TYPE_BIRD, birdData.userBirdId, string.Empty, FLAG_VALUE_SUBTRACT, DataManager.GetInstanse().GetUserCurCage().userCageId, request);
			}
		}
		
		/// <summary>
		/// Completion callback given to AddBirdByDataWithResourceDownload: hides the loading
		/// screen, drops the bird from the local list, updates and closes the shop dialog, then
		/// recomputes the current cage's goals.
		/// </summary>
		public void  BirdDownloadSuccess(BirdData birdData)
		{
            DialogManager.GetInstance().HideLoadingScreen();
            util.Util.ShowToastMassage(StringsConstants.SUCCESSFULLY_MOVED, Color.white, util.UtilConstants.TOAST_TIME);
            creaturesList.Remove(birdData);
			scene.ShopDialogScript.RemoveBird();
			scene.ShopDialogScript.Hide();
			GoalManager.getInstance().UpdateCurrentCageGoals(DataManager.GetInstanse().GetUserCurCage());
		}
		
		/// <summary>
		/// Sells a bird. The action is recorded and the bird's sellReward is paid only when the
		/// server replies "ok".
		/// </summary>
		public void  SellCreatureFromInventory(BirdData birdData)
		{
			if(birdData!=null)
			{
                DialogManager.GetInstance().ShowLoadingScreen();
				HttpClientManager.RequestObject request = new HttpClientManager.RequestObject();
				request.onSuccess+= delegate (System.Object jsonObject) 
				{	
					scene.RunOnMainThread(new GlobalScene.Runnable(()=>
					                                               {
                        DialogManager.GetInstance().HideLoadingScreen();

                        IDictionary dictionary = (IDictionary)jsonObject;
                        // A reply that is not "ok" only hides the loading screen; no action,
                        // reward or list change happens.
                        if (!dictionary["status"].ToString().Equals("ok"))
                        {
                            return;
                        }

                        ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_SELL_BIRD, birdData, false);

						// The single sellReward is wrapped in a one-element list because
						// AddAllRewards takes a list.
						RewardData reward = birdData.sellReward;
						List<RewardData> rewards = new List<RewardData>();
						rewards.Add(reward);
						RewardManager.GetInstance().AddAllRewards(rewards);
                        util.Util.ShowToastMassage(StringsConstants.SUCCESSFULLY_SOLD,  Color.white, util.UtilConstants.TOAST_TIME);

                        // Only the local list changes here; the shop dialog drops its entry
                        // through RemoveBird.
                        creaturesList.Remove(birdData);
                        scene.ShopDialogScript.RemoveBird();
                    }));
				};
				
				// Sales go through SellBird with the user bird id instead of SetInventoryFlag.
				HttpClientManager.getInstance().SellBird(birdData.userBirdId, request, true);
			}
		}
		
		/// <summary>
		/// Sells an item. As with birds, the item is removed only when the server replies "ok".
		/// </summary>
		public void  SellItemFromInventory(ItemData itemData)
		{
			if(itemData!=null)
			{
                DialogManager.GetInstance().ShowLoadingScreen();

                HttpClientManager.RequestObject request = new HttpClientManager.RequestObject();
				request.onSuccess+= delegate (System.Object jsonObject) 
				{	
					scene.RunOnMainThread(new GlobalScene.Runnable(()=>
					                                               {
						DialogManager.GetInstance().HideLoadingScreen();
						IDictionary dictionary = (IDictionary)jsonObject;
						if(!dictionary["status"].ToString().Equals("ok"))
						{
							return;
						}
						ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_SELL_ITEM, itemData, false);
						// The sale is logged to analytics only after an "ok" reply, after the
						// action is recorded.
						AnalyticsManager.instance.LogItemSellEvent(itemData);
                        util.Util.ShowToastMassage(StringsConstants.SUCCESSFULLY_SOLD,  Color.white, util.UtilConstants.TOAST_TIME);
						itemsList.Remove(itemData);
						scene.ShopDialogScript.RemoveItem();
                    }));
				};
				// Keyed by userItemId, the id of this owned copy rather than the catalog itemId.
				HttpClientManager.getInstance().SellItem(itemData.userItemId, request, true);
			}
		}
		
		/// <summary>
		/// Item counterpart of addCreatureToInventory: flag 1 with TYPE_ITEM, and on "ok" the item
		/// moves from the cage and the scene into inventory.
		/// </summary>
		public void  addItemToInventory(ItemData itemData)
		{
			if(itemData!=null)
			{
				HttpClientManager.RequestObject request = new HttpClientManager.RequestObject();
				request.onSuccess+= delegate (System.Object jsonObject) 
				{	
					scene.RunOnMainThread(new GlobalScene.Runnable(()=>
					{

                        DialogManager.GetInstance().HideLoadingScreen();

                        IDictionary dictionary = (IDictionary)jsonObject;
						// A reply that is not "ok" leaves the item in the cage and the scene.
						if(dictionary["status"].ToString().Equals("ok"))
						{
							addItemDataToInventory(itemData);
							scene.removeItemById(itemData.userItemId);
							DataManager.GetInstanse().GetUserCurCage().itemDataList.Remove(itemData);
							util.Util.ShowToastMassage(StringsConstants.SUCCESSFULLY_MOVED_TO,  Color.white, util.UtilConstants.TOAST_TIME);
						}

					}));
				};
				HttpClientManager.getInstance().SetInventoryFlag(TYPE_ITEM, itemData.userItemId, string.Empty, FLAG_VALUE_PUT, DataManager.GetInstanse().GetUserCurCage().userCageId, request);
			}
		}

		/// <summary>
		/// Pairs with removeItemFromInventory, which leaves the item placed in the scene with
		/// isConfirmed false. This sends flag 0 and, on "ok", marks the item confirmed, returns its
		/// controller to the normal state and drops it from the local items list. Any other reply
		/// leaves the item placed but unconfirmed.
		/// </summary>
		public void  removeItemFromInventoryCinfirm(ItemController itemController)
		{
		    // Only itemData is checked; a null itemController would throw here.
		    if (itemController.itemData != null)
		    {
		        DialogManager.GetInstance().ShowLoadingScreen();

		        HttpClientManager.RequestObject request = new HttpClientManager.RequestObject();
		        request.onSuccess += delegate(System.Object jsonObject)
		        {
		            scene.RunOnMainThread(new GlobalScene.Runnable(() =>
		            {
		                DialogManager.GetInstance().HideLoadingScreen();

		                IDictionary dictionary = (IDictionary) jsonObject;

		                if (dictionary["status"].ToString().Equals("ok"))
		                {
		                    itemController.itemData.isConfirmed = true;
		                    itemController.SetItemNormalState();
		                    DialogManager.GetInstance().HideLoadingScreen();
		                    util.Util.ShowToastMassage(StringsConstants.SUCCESSFULLY_MOVED, Color.white, util.UtilConstants.TOAST_TIME);

		                    itemsList.Remove(itemController.itemData);
		                    scene.ShopDialogScript.RemoveItem();
		                }
		            }));
		        };
		        // The owned copy is identified by itemData.userItemId, together with the current
		        // cage id.
		        HttpClientManager.getInstance().SetInventoryFlag(TYPE_ITEM, itemController.itemData.userItemId, string.Empty, FLAG_VALUE_SUBTRACT, DataManager.GetInstanse().GetUserCurCage().userCageId, request);
		    }
			
		}
		
		/// <summary>
		/// Starts taking an item out without contacting the server: switches to decor mode, places
		/// the item in the scene and opens the confirm dialog with the item unconfirmed. With the
		/// item's asset bundle already loaded this happens at once; otherwise it happens in the
		/// callback of DownloadItemAssetBundle.
		/// </summary>
		public void  removeItemFromInventory(ItemData itmData, ShopItemData shopItemData=null)
		{
			GameObject itemObject = null;
			GameModeManager.instance.SetDecorMode();
		
			
			// The key combines the "item" type with the bundle name and is looked up in
			// AssetBundleManager's loadedObjectRefs to decide whether a download is needed.
			string strBundleKey = util.Util.getBundleKey("item", itmData.bundleName);
			if(AssetBundleManager.GetInstance().loadedObjectRefs.ContainsKey(strBundleKey))
			{
				
				scene.ShopDialogScript.Hide();
				itemObject = scene.AddItem(itmData);
				DialogManager.GetInstance().HideLoadingScreen();

				ItemController itemController = itemObject.GetComponent<ItemController>();
				// isConfirmed false marks the placement as pending; removeItemFromInventoryCinfirm
				// sets it true after the server replies "ok".
				itemController.itemData.isConfirmed = false;
				itemController.InitMouseDown();
				scene.itemConfirmDialogScript.ShowItemBuy(itemController,true, shopItemData);
			}
			else
			{
				// The try guards only the start of the download and the Hide call; the callback
				// body runs later, outside it. A caught exception is logged, sent to the server
				// with SendLog and shown as a generic error.
				try
				{
                    loader.DataLoader.getInstance().DownloadItemAssetBundle(itmData, "item", () =>
					{
						itemObject = scene.AddItem(itmData);
                        DialogManager.GetInstance().HideLoadingScreen();
                        ItemController itemController = itemObject.GetComponent<ItemController>();
						itemController.itemData.isConfirmed = false;
						itemController.InitMouseDown();
						scene.itemConfirmDialogScript.ShowItemBuy(itemController, true, shopItemData);
					});
					// The shop dialog is hidden right after the download starts, before the
					// callback places the item.
					scene.ShopDialogScript.Hide();
				}
				catch (System.Exception e)
				{
                    Debug.Log(e.Message);
                    Debug.Log(e.StackTrace);

                    HttpClientManager.getInstance().SendLog(e);
					DialogManager.GetInstance().ShowSomethingWentWrong();
				}
			}
			
		}
		
		/// <summary>
		/// Swaps a theme from inventory into the cage. The server gets flag 0 with both the new
		/// theme's userItemId and the replaced theme's userItemId. On "ok" the replaced theme goes
		/// back into inventory and the new one is stored in the cage data and applied to the room,
		/// directly if its bundle is loaded or after DownloadThemesAssetBundle calls back.
		/// </summary>
		public void  removeThemeFromInventory(ThemeData themeData)
		{

            DialogManager.GetInstance().ShowLoadingScreen();
			// Read before the request, so its id can be sent with the flag call and the same
			// object can be returned to inventory on success.
			ThemeData cageCurTheme =  DataManager.GetInstanse().userData.cageData.getCurrentThemeByType(themeData.type);
			HttpClientManager.RequestObject request = new HttpClientManager.RequestObject();
			request.onSuccess+= delegate (System.Object jsonObject) 
			{	

				scene.RunOnMainThread(new GlobalScene.Runnable(()=>
				{
					IDictionary dictionary = (IDictionary)jsonObject;
					// On a reply that is not "ok" only the loading screen is hidden; the cage
					// keeps its current theme.
					if(!dictionary["status"].ToString().Equals("ok"))
					{
						DialogManager.GetInstance().HideLoadingScreen();
						return;
					}
					string strBundelKey = util.Util.getBundleKey(themeData.type, themeData.bundleName);
					// The replaced theme is returned to inventory before the new one is applied.
					moveThemeInventory(cageCurTheme);
					scene.ShopDialogScript.Hide();
					if(AssetBundleManager.GetInstance().loadedObjectRefs.ContainsKey(strBundelKey))
					{
                        DialogManager.GetInstance().HideLoadingScreen();
						// Per type: the cage entry under the type key is removed before Add so the
						// new theme can take the same key, then that part of the room is rebuilt,
						// and the theme leaves its local list and the shop dialog. A type other
						// than these four applies nothing.
						if(themeData.type.Equals("model"))
						{
							DataManager.GetInstanse().userData.cageData.themeDataList.Remove("model");
							DataManager.GetInstanse().userData.cageData.themeDataList.Add("model", themeData);
							scene.InitRoomModel();
							modelsList.Remove(themeData);
							scene.ShopDialogScript.RemoveThemeModel();
						}
						else if(themeData.type.Equals("wall"))
						{
							DataManager.GetInstanse().userData.cageData.themeDataList.Remove("wall");
							DataManager.GetInstanse().userData.cageData.themeDataList.Add("wall", themeData);
							scene.setRoomWalls(themeData.bundleName);
							wallsList.Remove(themeData);
							scene.ShopDialogScript.RemoveThemeWall();
						}
						else if(themeData.type.Equals("floor"))
						{
							DataManager.GetInstanse().userData.cageData.themeDataList.Remove("floor");
							DataManager.GetInstanse().userData.cageData.themeDataList.Add("floor", themeData);
							scene.setRoomGround(themeData.bundleName);
							floorsList.Remove(themeData);
							scene.ShopDialogScript.RemoveThemeFloor();
						}
						else if(themeData.type.Equals("ceiling"))
						{
							DataManager.GetInstanse().userData.cageData.themeDataList.Remove("ceiling");
							DataManager.GetInstanse().userData.cageData.themeDataList.Add("ceiling", themeData);
							scene.setRoomCeiling(themeData.bundleName);
							ceilingsList.Remove(themeData);
							scene.ShopDialogScript.RemoveThemeCeiling();
						}
					}
					else
					{
						// As in removeItemFromInventory, the try covers starting the download and
						// hiding the dialog, not the later callback.
						try
						{
                            loader.DataLoader.getInstance().DownloadThemesAssetBundle(themeData, () =>
							{
                                DialogManager.GetInstance().HideLoadingScreen();
								if(themeData.type.Equals("model"))
								{
									DataManager.GetInstanse().userData.cageData.themeDataList.Remove("model");
									DataManager.GetInstanse().userData.cageData.themeDataList.Add("model", themeData);
									scene.InitRoomModel();
									modelsList.Remove(themeData);
									scene.ShopDialogScript.RemoveThemeModel();
								}
								else if(themeData.type.Equals("wall"))
								{
									DataManager.GetInstanse().userData.cageData.themeDataList.Remove("wall");
									DataManager.GetInstanse().userData.cageData.themeDataList.Add("wall", themeData);
									scene.setRoomWalls(themeData.bundleName);
									wallsList.Remove(themeData);
									scene.ShopDialogScript.RemoveThemeWall();
								}
								else if(themeData.type.Equals("floor"))
								{
									DataManager.GetInstanse().userData.cageData.themeDataList.Remove("floor");
									DataManager.GetInstanse().userData.cageData.themeDataList.Add("floor", themeData);
									scene.setRoomGround(themeData.bundleName);
									floorsList.Remove(themeData);
									scene.ShopDialogScript.RemoveThemeFloor();
								}
								else if(themeData.type.Equals("ceiling"))
								{
									DataManager.GetInstanse().userData.cageData.themeDataList.Remove("ceiling");
									DataManager.GetInstanse().userData.cageData.themeDataList.Add("ceiling", themeData);
									scene.setRoomCeiling(themeData.bundleName);
									ceilingsList.Remove(themeData);
									scene.ShopDialogScript.RemoveThemeCeiling();
								}
							});
							scene.ShopDialogScript.Hide();
						}
						catch (System.Exception e)
						{
                            Debug.Log(e.Message);
                            Debug.Log(e.StackTrace);

                            HttpClientManager.getInstance().SendLog(e);
							DialogManager.GetInstance().ShowSomethingWentWrong();
						}
					}
				}));
			};
			// For a model swap, for example, the first id is the inventory model's userItemId and
			// the second is that of the model now in the cage.
			HttpClientManager.getInstance().SetInventoryFlag(TYPE_THEME, themeData.userItemId, cageCurTheme.userItemId, FLAG_VALUE_SUBTRACT, DataManager.GetInstanse().GetUserCurCage().userCageId, request);
		}
		
		/// <summary>
		/// Adds a theme to the local list and the ShopDataManager inventory list for its type; any
		/// other type string changes nothing. Called with the replaced theme during a swap.
		/// </summary>
		public void  moveThemeInventory(ThemeData themeData)
		{
			if(themeData.type.Equals("model"))
			{
				modelsList.Add(themeData);
				ShopDataManager.GetInstance().inventoryModels.Add(themeData);
			}
			else if(themeData.type.Equals("wall"))
			{
				wallsList.Add(themeData);
				ShopDataManager.GetInstance().inventoryWalls.Add(themeData);
			}
			else if(themeData.type.Equals("floor"))
			{
				floorsList.Add(themeData);
				ShopDataManager.GetInstance().inventoryFloors.Add(themeData);
			}
			else if(themeData.type.Equals("ceiling"))
			{
				ceilingsList.Add(themeData);
				ShopDataManager.GetInstance().inventoryCeilings.Add(themeData); 
			}
		}
		
		public void  clearCreatures()
		{
			if(creaturesList.Count != 0)
			{
				creaturesList.Clear();
			}
		}
		
		public void  clearItems()
		{
			if(itemsList.Count != 0)
			{
				itemsList.Clear();
			}
		}
		
		/// <summary>
		/// Clears only creatures and items; the theme lists and the count maps keep their contents.
		/// </summary>
		public void  clearIvnetory()
		{
			clearCreatures();
			clearItems();
		}
		
		/// <summary>
		/// Searches models, walls, ceilings, floors, then items, and a later group is searched only
		/// while the category is still empty, so the first group holding the id wins. Themes match
		/// on themeId and items on itemId. For example, an id present in both wallsList and
		/// itemsList returns INVENTORY_WALLS. Returns an empty string when nothing matches.
		/// </summary>
		public string GetCurrentCategoryByItemId(string itemId)
		{
			string category = string.Empty;
			
			for(int i = 0; i < modelsList.Count ; i++)
			{
				if(modelsList[i].themeId.Equals(itemId))
				{
					category = manager.ShopDataManager.INVENTORY_MODELS;
				}
			}
			
			if(category.Equals(string.Empty))
			{
				for(int i = 0; i < wallsList.Count ; i++)
				{
					if(wallsList[i].themeId.Equals(itemId))
					{
						category = manager.ShopDataManager.INVENTORY_WALLS;
					}
				}
			}
			
			if(category.Equals(string.Empty))
			{
				for(int i = 0; i < ceilingsList.Count ; i++)
				{
					if(ceilingsList[i].themeId.Equals(itemId))
					{
						category = manager.ShopDataManager.INVENTORY_CEILINGS; 
					}
				}
			}
			
			if(category.Equals(string.Empty))
			{
				for(int i = 0; i < floorsList.Count ; i++)
				{
					if(floorsList[i].themeId.Equals(itemId))
					{
						category = manager.ShopDataManager.INVENTORY_FLOORS;
					}
				}
			}
			
			if(category.Equals(string.Empty))
			{
				for(int i = 0; i < itemsList.Count ; i++)
				{
					if(itemsList[i].itemId.Equals(itemId))
					{
						category = manager.ShopDataManager.INVENTORY_ITEMS; 
					}
				}
			}
			
			return category;
		}
		
		/// <summary>
		/// For the four theme types, all four theme lists are searched, not only the list of the
		/// given type, so a wall id found in modelsList still counts. Any other type searches
		/// itemsList by itemId.
		/// </summary>
		public bool  CheckIsThemeExist(ShopItemData shopItmData)
		{
			bool contain = false;
			
			string id = shopItmData.ItemId;
			
			if(shopItmData.Type.Equals("model") || shopItmData.Type.Equals("wall") || shopItmData.Type.Equals("floor") || shopItmData.Type.Equals("ceiling"))
			{
				for(int i = 0; i < modelsList.Count ; i++)
				{
					if(modelsList[i].themeId.Equals(id))
					{
						contain = true;
					}
				}
				
				if(!contain)
				{
					for(int i = 0; i < wallsList.Count ; i++)
					{
						if(wallsList[i].themeId.Equals(id))
						{
							contain = true;
						}
					}
				}
				
				if(!contain)
				{
					for(int i = 0; i < ceilingsList.Count ; i++)
					{
						if(ceilingsList[i].themeId.Equals(id))
						{
							contain = true;
						}
					}
				}
				
				if(!contain) 
				{
					for(int i = 0; i < floorsList.Count ; i++)
					{
						if(floorsList[i].themeId.Equals(id))
						{
							contain = true;
						}
					}
				}
			}
			else if(!contain) 
			{
				for(int i = 0; i < itemsList.Count ; i++)
				{
					if(itemsList[i].itemId.Equals(id))
					{
						contain = true; 
					}
				}
			}
			
			
			return contain;
		}
		
		/// <summary>
		/// Returns the live list, not a copy, so callers that change it change the inventory.
		/// </summary>
		public List<BirdData> GetInventoryCreatureList()
		{
			return creaturesList;
		}
		
		public List<ItemData> GetInventoryItemsList()
		{
			return itemsList;
		}
		
		public List<ThemeData> GetInventoryModels()
		{
			return modelsList;
		}
		
		public List<global::data.ThemeData> GetInventoryWalls()
		{
			return wallsList; 
		}

		public List<global::data.ThemeData> GetInventoryCeilings()
		{
			return ceilingsList;
		}

		public List<global::data.ThemeData> GetInventoryFloors()
		{
			return floorsList;
		}
		
		
		
		
		/// <summary>
		/// Stores the passed list references as the inventory; later changes through either
		/// reference are seen by both.
		/// </summary>
		public void  setInventoryContent(List<global::data.BirdData> creatures, List<global::data.ItemData> items)
		{
			creaturesList = creatures;
			itemsList = items;
		}
		
		/// <summary>
		/// Unlike the sell and remove paths, this also removes the bird from
		/// ShopDataManager.inventoryBirds.
		/// </summary>
		public void removeCreatureData(BirdData birdData)
		{
			creaturesList.Remove(birdData);
			ShopDataManager.GetInstance().inventoryBirds.Remove(birdData);
		}
		
		/// <summary>
		/// Null is ignored; there is no duplicate check, so adding the same record twice lists it
		/// twice. The other set* methods follow the same rule.
		/// </summary>
		public void  setCreaturesList(global::data.BirdData curData)
		{
			if(curData != null)
			{
				creaturesList.Add(curData);
			}
		}
		
		public void  setItemsList(global::data.ItemData itmData)
		{
			if(itmData != null)
			{
				itemsList.Add(itmData);
			}
		}
		public void  setModelsList(global::data.ThemeData themeData)
		{
			if(themeData != null)
			{
				modelsList.Add(themeData);
			}
		}
		public void  setWallsList(global::data.ThemeData themeData)
		{
			if(themeData != null)
			{
				wallsList.Add(themeData);
			}
		}
		
		public void  setCeilingsList(global::data.ThemeData themeData)
		{
			if(themeData != null)
			{
				ceilingsList.Add(themeData);
			}
		}
		
		public void  setFloorsList(global::data.ThemeData themeData)
		{
			if(themeData != null)
			{
				floorsList.Add(themeData);
			}
		}

		/// <summary>
		/// Returns 0 for an id with no entry; the same rule holds for the four theme count methods
		/// below.
		/// </summary>
		public int getItemsCountByItemId(string itemId)
        {
            int count = 0;
            if (itemId_userItemId_map.ContainsKey(itemId))
            {
                count = itemId_userItemId_map[itemId].Count;
            }
			return count;
		}

		public int getModelCountById(string modelID)
        {
            int count = 0;
            if (themeModelID_model_map.ContainsKey(modelID))
            {
                count = themeModelID_model_map[modelID].Count;
            }
            return count;
        }

		
		public int getWallCountById(string wallId)
        {
            int count = 0;
            if (themeWallID_wall_map.ContainsKey(wallId))
            {
                count = themeWallID_wall_map[wallId].Count;
            }
            return count;
        }

		
		public int getFloorCountById(string floorId)
        {
            int count = 0;
            if (themeFloorID_floor_map.ContainsKey(floorId))
            {
                count = themeFloorID_floor_map[floorId].Count;
            }
            return count;
        }

		
		public int getCeilingCountById(string ceilingId)
        {
            int count = 0;
            if (themeCeilingID_celing_map.ContainsKey(ceilingId))
            {
                count = themeCeilingID_celing_map[ceilingId].Count;
            }
            return count;
        }

		/// <summary>
		/// With three copies under an itemId, the given record is removed and the count becomes 2.
		/// With one copy, the whole key is removed, even if the list does not hold that record, so
		/// the count becomes 0. The theme versions below follow the same rule.
		/// </summary>
		public void RemoveItemFromMap(ItemData data)
		{
            if (itemId_userItemId_map.ContainsKey(data.itemId))
            {
				if(itemId_userItemId_map[data.itemId].Count > 1)
				{
	                itemId_userItemId_map[data.itemId].Remove(data);
				}
				else
				{
					itemId_userItemId_map.Remove(data.itemId);
				}
            }
		}
		
		public void RemoveModelFromMap(ThemeData data)
		{
			if (themeModelID_model_map.ContainsKey(data.themeId))
            {
				if(themeModelID_model_map[data.themeId].Count > 1)
				{
    	            themeModelID_model_map[data.themeId].Remove(data);
				}
				else
				{
					themeModelID_model_map.Remove(data.themeId);
				}
			}
		}
		
		public void RemoveWallFromMap(ThemeData data)
		{
			if (themeWallID_wall_map.ContainsKey(data.themeId))
            {
				if(themeWallID_wall_map[data.themeId].Count > 1)
				{
    	            themeWallID_wall_map[data.themeId].Remove(data);
				}
				else
				{
					themeWallID_wall_map.Remove(data.themeId);
				}
            }
		}
		
		public void RemoveFloorFromMap(ThemeData data)
		{
			if (themeFloorID_floor_map.ContainsKey(data.themeId))
            {
				if(themeFloorID_floor_map[data.themeId].Count > 1)
				{
					themeFloorID_floor_map[data.themeId].Remove(data);
				}
				else
				{
					themeFloorID_floor_map.Remove(data.themeId);
				}
            }
		}
		
		public void RemoveCeilingFromMap(ThemeData data)
		{
			if (themeCeilingID_celing_map.ContainsKey(data.themeId))
            {
				if(themeCeilingID_celing_map[data.themeId].Count > 1)
				{
		            themeCeilingID_celing_map[data.themeId].Remove(data);
				}
				else
				{
					themeCeilingID_celing_map.Remove(data.themeId);
				}
            }
		}
		
		/// <summary>
		/// Returns the first owned copy for the id, or null when the id has no entry. The [0]
		/// access relies on a present key never mapping to an empty list, which the Remove*FromMap
		/// methods keep by deleting the key instead of removing the last element.
		/// </summary>
		public data.ItemData GetFirstItemDataByItemId(string itemId)
    	{
			if(itemId_userItemId_map.ContainsKey(itemId))
			{
            	return itemId_userItemId_map[itemId][0];
			}
			return null;
    	}

		public data.ThemeData GetFirstThemeModelDataByItemId(string itemId)
    	{
			if(themeModelID_model_map.ContainsKey(itemId))
			{
				return themeModelID_model_map[itemId][0];
			}
			return null;
    	}

		public data.ThemeData GetFirstThemeWallDataByItemId(string itemId)
    	{
			if(themeWallID_wall_map.ContainsKey(itemId))
			{
				return themeWallID_wall_map[itemId][0];
			}
			return null;
    	}

		public data.ThemeData GetFirstThemeFloorDataByItemId(string itemId)
    	{
			if(themeFloorID_floor_map.ContainsKey(itemId))
			{
				return themeFloorID_floor_map[itemId][0];
			}
			return null;
    	}

		public data.ThemeData GetFirstThemeCeilingDataByItemId(string itemId)
    	{
			if(themeCeilingID_celing_map.ContainsKey(itemId))
			{
				return themeCeilingID_celing_map[itemId][0];
			}
			return null;
    	}

		/// <summary>
		/// Random.Range with int arguments excludes the upper bound, so the value is 0 to 99 and
		/// itmNum is its parity: 37 gives 1 and a male name, 42 gives 0 and a female name.
		/// </summary>
		public void  moveCreatureFromShopToInventory(data.BirdData birdData)
		{
			int itmNum = UnityEngine.Random.Range(0, 100) % 2;
			string sex = string.Empty;
			if(itmNum > 0)
			{
				sex = util.Util.GetRandomMaleName();
			}
			else
			{
				sex = util.Util.GetRandomFemaleName();
			}
			
			DialogManager.GetInstance().ShowLoadingScreen();
		}
		
	}
}
