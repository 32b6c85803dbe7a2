/*
 * Turns a shop entry, either a store (IAP) item or an offline item, into a view object whose
 * fields the UI reads through variable-changed events. Each constructor sets ID first, then runs
 * ProcessItemType, which needs ID and decides Type, lock state, amount, icon and bundle contents.
 * Next comes ProcessItemName, which picks the name and icon by that Type, and then ProcessCost.
 * Later CRM lookups in the name step overwrite earlier choices, so their order decides the final
 * LocID. Data that arrives after construction is fed through VariableChanged to the callbacks
 * queued by WhenShopDataReady, and Merge or DownloadCallback update price and icon afterwards.
 */
namespace UserInterface.Bridges.Shop.VO
{
	using System;
	using System.Collections.Generic;
	using UserInterface.Bridges.PlayerProfile;
	using Game;
	using Ixtarex.OnlinePlatform;
	using Ixtarex;
	using Ixtarex.Engine;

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
				if (_downloadedIcon != value)
				{
					// Publishes only on a real change, so repeated downloads of the same path
					// raise no event.
					FireVariableChangedEvent(ref _downloadedIcon, value);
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
				// _cost backs Merge's comparison. DisplayPrice is composed from Currency as it
				// stands now, so Currency should be set before Cost.
				_cost = value;

				FireVariableChangedEvent("DisplayPrice",
                         StringUtils.ComposePriceText(value, Currency, false, false, false));
				// IsCostFree is true for values in (-1, 0]. So 0 gives true, while 0.5 and -1 give
				// false.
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
				FireVariableChangedEvent(value);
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
			// Carries only the view type. None of the processing steps run.
			this.Type = type;
		}

		public ShopItemVO(IapStoreItem shopItem, GameCrmComponent crmComponent, GearDataComponent gearComp, GachaComponent gachaComp, InventoryBridge inventoryBridge, PlayerProfileComponent profile)
		{
			ID = shopItem.Id;

			// ID must already be set here, because the lock lookup and the type rules compare
			// against it.
			ProcessItemType(shopItem, null, crmComponent, gearComp, gachaComp, inventoryBridge, profile);

			// EntryId is assigned before ProcessCost, which needs it to look up the store price in
			// production builds.
			EntryId = shopItem.EntryId;

			// When the item is not locked, every additional VO gets IsLocked published as true and
			// every bundle item is set locked.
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
				ProcessCost(null, true, crmComponent, profile);
                // Each bundle VO's Amount is refreshed from the store entry whose Item equals its
                // Id. If an Id is not found, FindIndex gives -1 and the indexer throws.
                // BundleItems must exist, which ProcessItemType ensures only for Balls, Gear,
                // TreasureBox, Card and Package types.
                var bundle = shopItem.BundleItems != null ? shopItem : null;
                if (bundle != null)
                {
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

		public ShopItemVO(OfflineStoreItem shopItem, GameCrmComponent crmComponent, GearDataComponent gearComp, GachaComponent gachaComp, InventoryBridge inventoryBridge, PlayerProfileComponent profile)
		{
			// Offline items are identified by name, which also serves as the key for their CRM
			// cost.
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
			string itemShopType;

			if (iapItem != null)
			{
                itemShopType = iapItem.ItemType;
			}
			else
			{
                itemShopType = offlineItem.ItemType;
			}

			// Process Unlock
			bool isLocked = profile.PurchasedBundles.Exists(storeItem => storeItem.BundleId == ID);

            IsLocked = isLocked;

			// Treasure Boxes shouldn't display as locked. Replace with Amount instead
			if (IsLocked && (itemShopType == "TREASURE_BOX" || itemShopType == "GEAR_PACKAGE"))
			{
				IsLocked = false;
			}else if (IsLocked && itemShopType == "PREMIUM_CURRENCY_CLIENT")
			{
                // A locked currency pack adds the number before the first '_' of its ID. For
                // example, "120_X" adds 120. A non-numeric prefix makes int.Parse throw.
                string[] splited = ID.Split('_');
                Amount += int.Parse(splited[0]);
			}

			// A Quantity value in the item's data, when present, replaces the Amount computed
			// above.
			TryGetIntData("Quantity", value => Amount = value);

			if (itemShopType == "PREMIUM_CURRENCY_CLIENT")
			{
				// The symbol table is keyed by "?" plus the amount, such as "?120". Unknown
				// amounts fall back to GetDefaultBalls.
				if (ShopAssetData.CurrencySymbolDic.ContainsKey("?" + Amount))
				{
					FireVariableChangedEvent(
						"CurrencySymbol",
						ShopAssetData.CurrencySymbolDic["?" + Amount]);
				}
				else
				{
					FireVariableChangedEvent("CurrencySymbol", ShopAssetData.GetDefaultBalls(Amount));
				}

				Type = ShopItemViewTypes.Balls;
                int[] info = ShopAssetData.GetBallsIconIndex(Amount);
                // The two indices form the icon name. For example, {3, 2} gives "Item_3_2".
                Icon = "Item_" + info[0] + "_" + info[1];

				if (offlineItem == null)
				{
					TryGetIntData("BonusQuantity", value => BonusAmount = value);
				}
			}
			else if (itemShopType == "TREASURE_BOX")
			{
				Type = ShopItemViewTypes.TreasureBox;
                int amount;
                if (int.TryParse(ID, out amount))
				{
                    // A numeric ID of 40 selects "Item_7_2", and any other number selects
                    // "Item_7_1". A non-numeric ID leaves Icon unset.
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

                GearInstance gear = default(GearInstance);
                // If the item carries no Gear data, gear keeps its default value, and that value's
                // GearID is used for the table lookup.
                TryGetGearData("Gear", value => gear = value);

                GearTable gearTable;
                gearComp.TryGetGearTable(gear.GearID, out gearTable);

                SelectedOutfitElement = gearTable.Element;
			}
			else
            {
                OutfitData outfit = null;
                TryGetOutfitData("Outfit", value => outfit = value);

				Type = ShopItemViewTypes.Outfit;

				//check if outfit contains header
				var outfitVO = ItemUtils.GetOutfitVO(outfit, inventoryBridge);
				if (outfitVO != null)
				{
                // The text after the last '_' is upper-cased. For example, "outfit_abc" gives
                // "ABC", and an id without '_' is used whole.
                outfitVO.TryGetStringData("Id",
						id => DisplayOutfitId = id.Substring(id.LastIndexOf('_') + 1).ToUpper());
                outfitVO.TryGetListData("Gear",
						arr =>
							{
								var useHighestRarity = GameLogicUtils.GetUseHighestRarity();
								// The element is taken from the last gear in the list when
								// GetUseHighestRarity is true, else from the first.
								var index = useHighestRarity ? arr.Count - 1 : 0;
								var bestGear = gearComp.GetGear(arr[index]);

								DisplayElement = bestGear.Element.ToString();
							});
				}

				object valueObject;
				if (outfitVO != null)
				{
					outfitVO.FireVariableChangedEvent("ID", ID);

					// inherit parent's icon
					outfitVO.FireVariableChangedEvent("Icon", Icon);
					outfitVO.FireVariableChangedEvent("IsLocked", IsLocked);

					// Combine Array with Parent's event (if any)
					if (AdditionalVOs != null)
					{
						// Every non-null value the outfit VO holds, apart from the AdditionalVO
						// and AdditionalVOs nodes, is re-published on this item under the same
						// name. Each is cast with as VariableObject, which yields null for other
						// types, and wrapped by AppendParent with this ID.
						outfitVO.BroadcastVariableChangedEvent(
							allValueObject =>
							{
								var definedNodes = new string[] { "AdditionalVO", "AdditionalVOs" };

                                Action<KeyValuePair<string, object>> notifyVO = additionalData =>
									{
										var nodeName = additionalData.Key;
										valueObject = additionalData.Value;

										if (valueObject != null)
										{
											var definedNodeExist = Array.IndexOf(definedNodes, nodeName) > -1;

											if (!definedNodeExist)
											{
                                                VariableObject vo = valueObject as VariableObject;

												FireVariableChangedEvent(nodeName, ItemUtils.AppendParent(vo, ID));
											}
										}
									};

								allValueObject.ForEach(notifyVO);
							});
					}

					outfit = null;
					// The outfit VO becomes the item's single AdditionalVO, and the local outfit
					// reference is dropped.
					AdditionalVO = outfitVO;
				}
				else
				{
                    if (AdditionalVOs != null)
                    {
                        // With no outfit VO, the existing additional VOs receive this item's ID,
                        // icon and lock state instead.
                        AdditionalVOs.ForEach(vo => vo.FireVariableChangedEvent("ID", ID));
                        AdditionalVOs.ForEach(vo => vo.FireVariableChangedEvent("Icon", Icon));
                        AdditionalVOs.ForEach(vo => vo.FireVariableChangedEvent("IsLocked", IsLocked));
                    }
				}
			}

			// additional handling
			if (Type == ShopItemViewTypes.Balls || Type == ShopItemViewTypes.Gear
				|| Type == ShopItemViewTypes.TreasureBox || Type == ShopItemViewTypes.Card
				|| Type == ShopItemViewTypes.Package)
			{
				IapStoreItem bundle;
				var bundleItem = offlineItem == null ? (object)iapItem : (object)offlineItem;

				// Bundle contents come from whichever source item was given. FirstItemIdOfBundles
				// reads the first entry, so a present but empty bundle list throws.
				if (bundleItem is IapStoreItem && iapItem.BundleItems != null)
				{
                    bundle = bundleItem as IapStoreItem;

                    List<IapBundleItem> bundleContent = bundle.BundleItems;
					BundleItems = bundleContent.ConvertAll(content =>
							new ShopBundleItemVO
							{
								Amount = content.Quantity,
								Id = content.Item,
								Icon = ItemUtils.GetItemIcon(content.Item),
							});

					FirstItemIdOfBundles = bundleContent[0].Item;
				}
				else if (bundleItem is OfflineStoreItem && offlineItem.BundleItems != null)
				{
                    OfflineStoreItem offlineBundle = bundleItem as OfflineStoreItem;

					OfflineStoreBundleItem[] bundleContent = System.Linq.Enumerable.ToArray(offlineBundle.BundleItems);
					BundleItems = new List<ShopBundleItemVO>(Array.ConvertAll(bundleContent, content =>
							new ShopBundleItemVO
							{
								Amount = content.Quantity,
								Id = content.Item,
								Icon = ItemUtils.GetItemIcon(content.Item),
							}));

					bundle = null;
					FirstItemIdOfBundles = bundleContent[0].Item;
				}
				else
				{
					// A non-bundle item gets an empty list, and its own ID stands in as the first
					// item for tracking.
					BundleItems = new List<ShopBundleItemVO>();
					FirstItemIdOfBundles = ID;
				}

				BundleItems.ForEach(id =>
				{
					var arr = id.Id.Split('_');
					// A third '_' segment of "25B", as in "a_b_25B", forces the 25-amount symbol.
					// Otherwise the default symbol for the entry's amount is used when one exists.
					if (arr.Length > 2 && arr[2] == "25B")
					{
						id.CurrencySymbol = ShopAssetData.GetDefaultBalls(25);
					}
					else if (ShopAssetData.GetDefaultBalls(id.Amount) != null)
					{
						id.CurrencySymbol = ShopAssetData.GetDefaultBalls(id.Amount);
					}
					
					// Entries still without a symbol are treated as gear. Their name and icon come
					// from the gear data, and the symbol is set to "" so it is non-null.
					if (id.CurrencySymbol == null)
					{
						var gear = gearComp.GetGear(id.Id);
						id.LocID = "#GEAR_NAME_" + gear.GearTypeID + "_" + gear.GearID;
						id.Icon = ItemUtils.GetGearIcon(gear.GearTypeID);
						id.CurrencySymbol = "";
					}
				});
			}

			// additional handling for offer display
			if (Type == ShopItemViewTypes.TreasureBox
				|| Type == ShopItemViewTypes.Card
				|| Type == ShopItemViewTypes.Package)
			{
				CrmShopTable iapItemInCrm;
				// Only IAP items with a CRM shop table entry get a Pointcut, taken from that
				// entry's offer.
				if (iapItem != null && crmComponent.Tables.TryGetGameCrmShopTable(iapItem.EntryId, out iapItemInCrm))
				{
					// Shop sorting order
					ShopOffer offer;
					if (crmComponent.GetShopOffer(iapItemInCrm.OfferID, out offer))
					{
						Pointcut = offer.Pointcut;
					}
				}
			}
		}

		private void ProcessItemName(IapStoreItem iapItem, OfflineStoreItem offlineItem, string rawName, GameCrmComponent crmComponent, GearDataComponent gearComp, InventoryBridge inventoryBridge, PlayerProfileComponent profile)
		{
			// Process Name
			// Item Id ends with 40S, _25B, _120B, ...
            var itemId = ID.ToSubstringUpToChar('_');

            int number;
            // A numeric leading part means a currency pack, and its name and icon come from the
            // currency tables.
            if (int.TryParse(itemId, out number))
			{
				if (ShopAssetData.CurrencyDataDic.ContainsKey("?" + number))
				{
					LocID = ShopAssetData.CurrencyDataDic["?" + number].NameLocID;
				}
				else
				{
					LocID = ShopAssetData.GetDefaultBallsLocID(number);
				}

				int[] iconIndex = ShopAssetData.GetBallsIconIndex(number);
				Icon = ShopItemViewConstants.ItemIconPrefix + iconIndex[0] + "_" + iconIndex[1];
			}
			else
			{
				// Ultra packs are stored under unique IDs, search ShopIAP table
				IShopIAPTable iapItemInCrm;
				if (!crmComponent.Tables.TryGetGameCrmShopTable(ID, out iapItemInCrm))
				{
					iapItemInCrm = null;
				}

				switch (Type)
				{
					case ShopItemViewTypes.Outfit:
						// Process Name and Icon
						LocID = string.Format("#SHOP_ITEM_NAME_06{0}_INTROL", number);
						// Goes through the DownloadedIcon setter, so the icon is published only if
						// it differs.
						DownloadedIcon = ItemUtils.GetOutfitIcon(inventoryBridge, rawName);
						break;
					case ShopItemViewTypes.TreasureBox:
						LocID = "#SHOP_ITEM_NAME_07_INTRO"; // Item_Title
						break;
					case ShopItemViewTypes.Gear:
						var gear = gearComp.GetGear(rawName);

						LocID = "#GEAR_NAME_" + gear.GearTypeID + "_" + gear.GearID;
						Icon = ItemUtils.GetGearIcon(gear.GearTypeID);
						break;
					case ShopItemViewTypes.Card:
						break;
					case ShopItemViewTypes.Package:
						// Package names may arrive after construction. The callback runs now if
						// the Name data is already present, else on its arrival via
						// VariableChanged.
						WhenShopDataReady("Name", name =>
							{
								LocID = name;
								Icon = ShopAssetData.PackageIcon;
							});
						break;
					default:
						break;
				}

				// CRM overrides follow the type-based choice. A numeric DeliverItems prefix
				// replaces LocID and Icon as for currency packs, and a non-empty Title becomes
				// ItemTitle.
				if (iapItemInCrm != null)
				{
					if (iapItemInCrm.DeliverItems != null)
					{
						int itemNumber;
                        if (int.TryParse(iapItemInCrm.DeliverItems.ToSubstringUpToChar('_'), out itemNumber))
						{
							if (ShopAssetData.CurrencyDataDic.ContainsKey("?" + itemNumber))
							{
								LocID = ShopAssetData.CurrencyDataDic["?" + itemNumber].NameLocID;
							}
							else
							{
								LocID = ShopAssetData.GetDefaultBallsLocID(itemNumber);
							}

							int[] itemIconIndex = ShopAssetData.GetBallsIconIndex(itemNumber);
							Icon = ShopItemViewConstants.ItemIconPrefix + itemIconIndex[0] + "_" + itemIconIndex[1];
						}
					}

					// Title string overrides LocID field
					if (!string.IsNullOrEmpty(iapItemInCrm.Title))
					{
						ItemTitle = iapItemInCrm.Title;
					}
				}
				
				// Get gacha_evo_item_id from unlock g drop in CRM
				UnlockGDrop unlockDrop;
                // This lookup runs last, so a matching unlock drop's gacha item name overrides
                // every earlier LocID.
                if (!string.IsNullOrEmpty(ID)
                        && crmComponent.TryGetUnlockOutfitGDrop(ID, out unlockDrop))
				{
					// Get item's name using gacha_evo_item_id
					Outfit gachaEvoItem;
					if (crmComponent.TryGetGachaEvoItem(unlockDrop.GetDatumGachaEvoItemID(), out gachaEvoItem))
					{
						LocID = gachaEvoItem.GetDatumName();
					}
				}
			}
		}

		private void ProcessCost(string itemName, bool isIAP, GameCrmComponent crmComponent, PlayerProfileComponent profile)
		{
			bool isProduction = !PlatformInfo.IsDevelopment;

			if (!isIAP) // non-iap items cost can be referred directly from CRM
			{
				float cost = 0;
				// The CRM cost depends on the rich-player flag. Cost's setter publishes a composed
				// DisplayPrice first, and the credit string then replaces the DisplayPrice
				// property.
				if (crmComponent.TryParseCostInCrm(itemName, profile.IsRichPlayer(), out cost))
				{
					Cost = cost;
					DisplayPrice = StringUtils.GetDeltaDNACreditString(cost.ToString());
				}
			}
			else
			{
				if (isProduction)
				{
					if (!string.IsNullOrEmpty(EntryId))
					{
						IapStoreComponent storeMgr = IapStoreComponent.Instance;
						IapStoreComponent.StoreData.ItemData details;

                        // Without store details or pricing, Cost and DisplayPrice stay unset. The
                        // displayed price is the currency code followed by the store's display
                        // price.
                        if (storeMgr.TryGetStoreItemDetails(EntryId, out details) 
                                && details.Pricing != null)
						{
							Cost = (float)details.Pricing.Current.Price;
							DisplayPrice = details.Pricing.CurrencyCode + details.Pricing.Current.DisplayPrice;
						}
					}
					else
						Log.Error("entryId is NULL or EMPTY");
				}
				else
				{
					// Non-production builds show the asset data price. Setting Cost to 0 then
					// publishes DisplayPrice again through its setter and marks the item
					// cost-free.
					FireVariableChangedEvent("DisplayPrice", ShopAssetData.Price);
					Cost = 0;
				}
			}

            // A replaced price, when one was set, gets its own credit-formatted display string.
            if (ReplacedPrice != null)
            {
			    DisplayReplacedPrice = StringUtils.GetDeltaDNACreditString(ReplacedPrice.ToString());
            }
		}

		public void Merge(OfflineStoreItem shopItem, GameCrmComponent crmComponent)
		{
			// Only an offline item whose name equals this ID updates the price, which is re-parsed
			// from the CRM with the rich-player flag.
			if (shopItem.Name == ID)
			{
                string offlineRawName = shopItem.Name;
				UpdatePrice(crmComponent.ParseCostLocID(ID, PlayerProfileComponent.Instance.IsRichPlayer()), ref _cost, offlineRawName);
			}
		}

		/// <summary>
		/// The callbacks waiting for the shop's data of their name (WhenShopDataReady).
		/// </summary>
		private readonly Dictionary<string, Action<string>> _waitingForShopData = new Dictionary<string, Action<string>>();

		/// <summary>
		/// Calls back with the shop's data of that name: at once when it was sent, else when it is.
		/// </summary>
		private void WhenShopDataReady(string name, Action<string> callback)
		{
			// Callbacks for the same name are chained as one multicast delegate. A null waiting
			// value plus the callback yields just the callback, and the callbacks later run in the
			// order they were registered.
			if (!TryGetStringData(name, callback))
			{
				Action<string> waiting;
				_waitingForShopData.TryGetValue(name, out waiting);
				_waitingForShopData[name] = waiting + callback;
			}
		}

		protected override void VariableChanged(string name, object value)
		{
			Action<string> waiting;
			if (value is string && _waitingForShopData.TryGetValue(name, out waiting))
			{
				// The entry is removed before invoking, so a callback that registers again starts
				// a new queue. Non-string values leave the callbacks waiting.
				_waitingForShopData.Remove(name);
				waiting((string)value);
			}
		}

		/// <summary>
		/// Takes the item's new price (the offline item of that name merged in): the cost and the
		/// displayed price follow it when it differs.
		/// </summary>
		private void UpdatePrice(float price, ref float cost, string itemName)
		{
			// Setting Cost only when the price differs avoids re-publishing an unchanged
			// DisplayPrice and IsCostFree.
			if (cost != price)
			{
				Cost = price;
			}
		}

		public void DownloadCallback(DownloadIconUserInterfaceRequestResponse response)
		{
			// Failed downloads leave the current icon in place. Both success branches assign the
			// response's path.
			if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
			{
				if (response.IconPath == IconDownloader.NOT_ENOUGH_SPACE_TEXTURE)
				{
					DownloadedIcon = IconDownloader.NOT_ENOUGH_SPACE_TEXTURE;
				}
				else
				{
					DownloadedIcon = response.IconPath;
				}
			}
		}
	}

	/// <summary>
	/// Carries the player's level and the maximum level for the inventory upgrade shop view.
	/// </summary>
	public class InvUpgradeShopVO : VariableObject
	{
		public int PlayerLevel { set; private get; }
		public int MaxLevel { set; private get; }
	}
}
