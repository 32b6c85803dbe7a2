namespace UserInterface.Bridges.Shop.VO
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UserInterface.Bridges.PlayerProfile;
	using Game;
	using Ixtarex;
	using Ixtarex.Engine;
	using Ixtarex.OnlinePlatform;

	/// <summary>
	/// View-model for one shop entry, built from either an IAP store item or an offline store item.
	/// Setters are public and getters private, so outside code only pushes values into it.
	/// </summary>
	public class ShopItemVO : VariableObject
	{
		private string _downloadedIcon;
		private float _cost;

		public ShopItemViewTypes Type { set; private get; }
		public string EntryId { set; private get; } // entry ID from CRM (used to retrieve CostInfo for iap item)
		public string ID { set; private get; } // Item ID references to the ID from CRM (item_id)
		public string FirstItemIdOfBundles { set; private get; } // Track bundle's content for analytic
		public Dictionary<string, string> AggregatedIDs { set; private get; } // Post Aggregation Item's Ids. Holds details regarding enitites whose ids were changed post aggregation i.e. Supersale Item.
		public string LocID { set; private get; } // Localization ID
		public string ItemTitle { set; private get; } // title passed in by server. Will override the locID setting.
		public string Icon { set; private get; } // icon to present to user
		public Element? SelectedOutfitElement { set; private get; }

		public string DownloadedIcon
		{
			set
			{
				// Fires a change only when the path differs, so repeated downloads of the same
				// icon raise no extra notifications.
				if (_downloadedIcon != value)
				{
					Set("DownloadedIcon", ref _downloadedIcon, value);
				}
			}
		}

		public int Amount { set; private get; } // Premium Currency amount
		public int? BonusAmount { set; private get; } // Premium Currency bonus amount
		public string CurrencySymbol { set; private get; } // currency symbol to show c, #, $, etc. Cost will not append ( currency_name ) to cost
		public string Currency { set; private get; } // currency type to present
		public string DisplayPrice { set; private get; } // displayed actual cost	
		public float Cost 
		{
			set
			{
				_cost = value;

				FireVariableChangedEvent("DisplayPrice",
                         StringUtils.ComposePriceText(value, Currency, false, false, false));
				// Free means a cost in (-1, 0]: 0 and -0.5 count as free, while -1 and 0.01 do
				// not.
				FireVariableChangedEvent("IsCostFree", -1f < value && value <= 0f);
			}
		}
		public float? ReplacedPrice { set; private get; }
		public string ReplacedCurrency { set; private get; } // Replaced Cost currency 
		public string DisplayReplacedPrice { set; private get; } // displayed replaced cost	
		public bool IsLocked { set; private get; }

		public List<ShopBundleItemVO> BundleItems { set; private get; }
		public VariableObject AdditionalVO { set; private get; }
		public List<VariableObject> AdditionalVOs { set; private get; }
		public string DisplayOutfitId { set; private get; }
		public string DisplayElement { set; private get; }
		public bool IsOverBuyLimit { set; private get; }
		public BuyLimitation LimitationTime { set; private get; }
		public int LimitationCount { set; private get; }
		public int LimitationDays { set; private get; }
		public string DeliveryType { set; private get; }
		public double? PricePromoPercent { set; private get; }
		public DateTime? PromotionEndDate { set; private get; }
		public string Pointcut { set; private get; }
		public bool IsDownloading { set; private get; }
		public Action OnIconDownloaded { set; private get; }


		public string GachaId { get; private set; }
		public bool HasLootTable { get; private set; }

		public bool HasAnyPromotion
		{
            set
            {
				Set("HasAnyPromotion", value);
            }
		}
		public string DropRateDescription { get; private set; }

		public bool IsHotPromotionItem { set; private get; }
		public bool IsCascadeOffer { set; private get; }
		public bool IsMultiOffer { set; private get; }
		public bool IsSubscribed { set; private get; }
		public int SubscriptionDuration { set; private get; }

		public ShopItemVO(ShopItemViewTypes type = ShopItemViewTypes.None)
		{
			this.Type = type;
		}

		public ShopItemVO(IapStoreItem shopItem, GameCrmComponent crmComponent, GearDataComponent gearComp, GachaComponent gachaComp, InventoryBridge inventoryBridge, PlayerProfileComponent profile)
		{
			// ID must be set first, because the lock check, icon and bundle logic in
			// ProcessItemType all read it.
			ID = shopItem.Id;

			ProcessItemType(shopItem, null, crmComponent, gearComp, gachaComp, inventoryBridge, profile);

			// EntryId must be set before ProcessCost, which looks up the store price by it.
			EntryId = shopItem.EntryId;

			// Child views are flagged locked only when the parent itself is not locked.
			if (!IsLocked)
			{
				if (AdditionalVOs != null)
				{
					AdditionalVOs.ForEach(vo => vo.FireVariableChangedEvent("IsLocked", true));
				}

				if (BundleItems != null)
				{
					BundleItems.ForEach(vo => vo.IsLocked = true);
				}
			}
            string rawName = shopItem.Name;
			ProcessItemName(shopItem, null, rawName, crmComponent, gearComp, inventoryBridge, profile);

			{
				// IAP cost comes from store details by EntryId, so no name is passed.
				ProcessCost(null, true, crmComponent, profile);
                var bundle = shopItem.BundleItems != null ? shopItem : null;
                if (bundle != null)
                {
                    // Relies on ProcessItemType having filled BundleItems, which it does only for
                    // the Balls, Gear, TreasureBox, Card and Package types. Every bundle item ID
                    // must appear in BundleContent, or FindIndex returns -1 and the indexer
                    // throws.
                    BundleItems.ForEach(pkgItem =>
                      {
                          var bundleContent = bundle.BundleItems;
                          var index = bundle.BundleItems.FindIndex(c => c.Item == pkgItem.Id);
                          var content = bundleContent[index];
                          pkgItem.Amount = content.Quantity;
                      });
                }
			}
		}

		/// <summary>
		/// Offline items have no EntryId; their cost is parsed from the CRM by raw name.
		/// </summary>
		public ShopItemVO(OfflineStoreItem shopItem, GameCrmComponent crmComponent, GearDataComponent gearComp, GachaComponent gachaComp, InventoryBridge inventoryBridge, PlayerProfileComponent profile)
		{
			ID = shopItem.Name;

			ProcessItemType(null, shopItem, crmComponent, gearComp, gachaComp, inventoryBridge, profile);

            if (AdditionalVOs != null && !IsLocked)
			{
				AdditionalVOs.ForEach(vo => vo.FireVariableChangedEvent("IsLocked", true));
			}

            string rawName = shopItem.Name;
			ProcessItemName(null, shopItem, rawName, crmComponent, gearComp, inventoryBridge, profile);
			ProcessCost(rawName, false, crmComponent, profile);
		}

		private void ProcessItemType(IapStoreItem iapItem, OfflineStoreItem offlineItem, GameCrmComponent crmComponent, GearDataComponent gearComp, GachaComponent gachaComp, InventoryBridge inventoryBridge, PlayerProfileComponent profile)
		{
			string itemShopType = null;

			if (iapItem != null)
			{
                itemShopType = iapItem.ItemType;
			}

			// Treasure Boxes shouldn't display as locked. Replace with Amount instead
			if (IsLocked && (itemShopType == "TREASURE_BOX" || itemShopType == "GEAR_PACKAGE"))
			{
				IsLocked = false;
			}else if (IsLocked && itemShopType == "PREMIUM_CURRENCY_CLIENT")
			{
                // The part of ID before the first '_' must be an integer, or int.Parse throws. For
                // example, "120_x" adds 120.
                string[] splited = ID.Split('_');
                Amount += int.Parse(splited[0]);
			}

			// When Quantity data calls back, it replaces the Amount computed above.
			if (iapItem != null) Amount = iapItem.Quantity;

			if (itemShopType == "PREMIUM_CURRENCY_CLIENT")
			{
				Type = ShopItemViewTypes.Balls;
			}
			else if (itemShopType == "TREASURE_BOX")
			{
				Type = ShopItemViewTypes.TreasureBox;
                int amount;
                // A numeric ID of 40 gets icon variant 2; any other number gets variant 1. A
                // non-numeric ID leaves Icon unset.
                if (int.TryParse(ID, out amount))
				{
                    Icon = "Item_7_" + (amount == 40 ? "2" : "1");
				}
			}
			else if (IsLocked || itemShopType == "LEVEL_UP_PACKAGE")
			{
				Type = ShopItemViewTypes.Card;
			}
			else if (itemShopType == "GEAR")
			{
				Type = ShopItemViewTypes.Gear;
			}
			else if (itemShopType == "GEAR_PACKAGE")
			{
				Type = ShopItemViewTypes.Package;
			}
			else
            {
				Type = ShopItemViewTypes.Outfit;

                    if (AdditionalVOs != null)
                    {
                        AdditionalVOs.ForEach(vo => vo.FireVariableChangedEvent("ID", ID));
                        AdditionalVOs.ForEach(vo => vo.FireVariableChangedEvent("Icon", Icon));
                        AdditionalVOs.ForEach(vo => vo.FireVariableChangedEvent("IsLocked", IsLocked));
                    }
			}

			// additional handling
			if (Type == ShopItemViewTypes.Balls || Type == ShopItemViewTypes.Gear
				|| Type == ShopItemViewTypes.TreasureBox || Type == ShopItemViewTypes.Card
				|| Type == ShopItemViewTypes.Package)
			{
				IapStoreItem bundle;
				var bundleItem = offlineItem == null ? (object)iapItem : (object)offlineItem;

				if (bundleItem is IapStoreItem && iapItem.BundleItems != null)
				{
                    bundle = bundleItem as IapStoreItem;

                    List<IapBundleItem> bundleContent = bundle.BundleItems;
					BundleItems = bundleContent.ConvertAll(content =>
							new ShopBundleItemVO
							{
								Amount = content.Quantity,
								Id = content.Item,
							});

					// Assumes at least one content entry; an empty bundle throws here.
					FirstItemIdOfBundles = bundleContent[0].Item;
				}
				else if (bundleItem is OfflineStoreItem && offlineItem.BundleItems != null)
				{
                    OfflineStoreItem offlineBundle = bundleItem as OfflineStoreItem;

					OfflineStoreBundleItem[] bundleContent = offlineBundle.BundleItems.ToArray();
					BundleItems = new List<ShopBundleItemVO>(Array.ConvertAll(bundleContent, content =>
							new ShopBundleItemVO
							{
								Amount = content.Quantity,
								Id = content.Item,
							}));

					bundle = null;
					FirstItemIdOfBundles = bundleContent[0].Item;
				}
				else
				{
					BundleItems = new List<ShopBundleItemVO>();
					// A non-bundle item reports its own ID as the tracked bundle item.
					FirstItemIdOfBundles = ID;
				}

				BundleItems.ForEach(id =>
				{
					// A child with no currency symbol is treated as gear. The empty symbol marks
					// it as handled.
					if (id.CurrencySymbol == null)
					{
						id.CurrencySymbol = "";
					}
				});
			}
		}

		private void ProcessItemName(IapStoreItem iapItem, OfflineStoreItem offlineItem, string rawName, GameCrmComponent crmComponent, GearDataComponent gearComp, InventoryBridge inventoryBridge, PlayerProfileComponent profile)
		{
			// Process Name
			// Item Id ends with 40S, _25B, _120B, ...
            var itemId = ID.Split('_')[0];

            int number;
            // A numeric leading part of ID marks a currency pack, which gets its name and icon
            // from currency data.
            if (int.TryParse(itemId, out number))
			{
			}
			else
			{
				switch (Type)
				{
					case ShopItemViewTypes.Outfit:
						// Process Name and Icon
						LocID = string.Format("#SHOP_ITEM_NAME_06{0}_INTROL", number);
						break;
					case ShopItemViewTypes.TreasureBox:
						LocID = "#SHOP_ITEM_NAME_07_INTRO"; // Item_Title
						break;
					case ShopItemViewTypes.Gear:
						break;
					case ShopItemViewTypes.Card:
						break;
					case ShopItemViewTypes.Package:
						break;
					default:
						break;
				}
			}
		}

		private void ProcessCost(string itemName, bool isIAP, GameCrmComponent crmComponent, PlayerProfileComponent profile)
		{
			// Uses the rich-player cost variant when the profile says so. DisplayPrice is assigned
			// after the Cost setter has already fired its own price text.
			if (!isIAP) // non-iap items cost can be referred directly from CRM
			{
			}
			else
			{
				// Only production reads real store prices. Other modes show ShopAssetData.Price
				// and a zero cost, which makes IsCostFree true.
					if (!string.IsNullOrEmpty(EntryId))
					{
						IapStoreComponent storeMgr = crmComponent.GameObject.AllComponents.OfType<IapStoreComponent>().FirstOrDefault();
						IapStoreComponent.StoreData.ItemData details;

                        if ((details = storeMgr?.Data?.Items.FirstOrDefault(item => item.Id == EntryId)) != null 
                                && details.Pricing != null)
						{
							Cost = details.Pricing.Current.Price;
							DisplayPrice = details.Pricing.CurrencyCode + details.Pricing.Current.Price;
						}
					}
					else
						Log.Error("entryId is NULL or EMPTY");
			}
		}

		public void Merge(OfflineStoreItem shopItem, GameCrmComponent crmComponent)
		{
			// Does nothing unless the offline item has the same ID as this view.
			if (shopItem.Name == ID)
			{
                string offlineRawName = shopItem.Name;
			}
		}

		public void DownloadCallback(DownloadIconUserInterfaceRequestResponse response)
		{
			// Failed downloads leave the current icon unchanged.
			if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
			{
					DownloadedIcon = response.IconPath;
			}
		}
	}

	public class InvUpgradeShopVO : VariableObject
	{
		public int PlayerLevel { set; private get; }
		public int MaxLevel { set; private get; }
	}
}
