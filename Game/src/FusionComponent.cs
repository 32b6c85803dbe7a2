/*
 * Keeps the fusion recipes read from the fusion table of the Meta/FusionRecipe database and
 * carries out fusion requests for a player profile. FusionRequest matches the selected hero unique
 * ids against the recipe's materials and checks the currency cost. It then asks the profile to
 * remove the selected heroes and, on success, collects the fusion result, requests a save and
 * answers Ok. When a removal reports the server outdated, the profile is synced and the removal
 * tried again. Answers come only through the callback, from inside the profile's response
 * callbacks once removal starts. DebugGiveFusionMaterials gives the player a hero for each recipe
 * material whose hero they own none of, then syncs.
 */
using System;
using System.Collections.Generic;
using Game.Util;
using static Game.DatabaseArrays;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// Each instance loads its own copy of the recipe table when created and answers fusion
	/// requests against it, looking recipes up by FusionId.
	/// </summary>
	[Component("Meta/FusionRecipe", false)]
	public class FusionComponent : Component,IFastAccess
	{
		/// <summary>
		/// Null until the loader first reports its tables; each change replaces the whole list.
		/// </summary>
		List<FusionCombinationData> fusionRecipes;
		public List<FusionCombinationData> FusionRecipes { get { return fusionRecipes; } }

		/// <summary>
		/// Created in OnCreate; its TablesChanged event is the only way recipes reach this
		/// component.
		/// </summary>
		DatabaseLoader fusionDatabaseLoader;

		protected override void OnCreate()
		{
			base.OnCreate();
			fusionDatabaseLoader = new DatabaseLoader();
			// Subscribed before Load is called, so a change that the load reports is not missed.
			fusionDatabaseLoader.TablesChanged += FusionDatabaseChanged;
			fusionDatabaseLoader.Load("Meta/FusionRecipe", World);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// The null check covers a destroy that comes before OnCreate has made the loader.
			if (fusionDatabaseLoader != null)
			{
				fusionDatabaseLoader.TablesChanged -= FusionDatabaseChanged;
			}
		}

		private void FusionDatabaseChanged(Ixtarex.Engine.Database database)
		{
			fusionRecipes = LoadArrayFromDB<List<FusionCombinationData>, FusionCombinationData>(database, "fusion");
		}

		public void FusionRequest(PlayerProfileComponent playerProfileComponent, string fusionId, List<int> materialUniqueIds, Action<FusionUserInterfaceRequestResponse> callback)
		{
			// Without a profile nothing can be checked or removed, so the caller gets Error at
			// once.
			if (playerProfileComponent == null)
			{
				// The empty catch keeps a failing log call from stopping the Error answer below.
				try
				{
					Ixtarex.Log.Error("FusionRequestMissingPlayerProfile" + " " + "Missing player profile component", "FusionComponent");
				}
				catch { }

				callback?.Invoke(new FusionUserInterfaceRequestResponse(FusionUserInterfaceRequestResponse.FusionStatus.Error));
				return;
			}

			// A copy, so matched ids can be struck off without changing the caller's list, which
			// is still what gets removed and handed back in the Ok answer.
			List<int> temp = new List<int>(materialUniqueIds);
			FusionCombinationData materialData = GetFusionMaterialFromId(fusionId);

			for (int i = 0; i < materialData.Materials.Count; i++)
			{
				// Matching is greedy in recipe order: each material takes the first
				// still-unmatched id whose hero qualifies, and an id once taken cannot serve
				// another material. Example: materials A star 3 and A star 3 with ids 10 (A star
				// 4) and 11 (A star 3): the first material takes 10, the second takes 11, leaving
				// the copy empty.
				if (temp.Exists(uid => IsMaterial(playerProfileComponent, uid, materialData.Materials[i])))
				{
					temp.Remove(temp.Find(uid => IsMaterial(playerProfileComponent, uid, materialData.Materials[i])));
				}
			}

			// Ids still in the copy are selected heroes that no material used.
			Ixtarex.Log.Assert(temp.Count == 0, "FusionRequest has fewer/more selected materials than required");

			// A fusion the player cannot pay for takes nothing.
			if (!string.IsNullOrEmpty(materialData.CurrencyId) && playerProfileComponent.GetCurrencyAmount(materialData.CurrencyId) < materialData.CostAmount)
			{
				// SubStatus tells this refusal apart from the other Error answers, none of which
				// set it.
				callback?.Invoke(new FusionUserInterfaceRequestResponse(FusionUserInterfaceRequestResponse.FusionStatus.Error) { SubStatus = FusionResultStatus.NotEnoughCurrency });
				return;
			}

			// USER HAS ALL MATERIALS, TAKE THEM AWAY FIRST
			int[] materialUniqueIdsArray = materialUniqueIds.ToArray();

			// Milliseconds since the Unix epoch in UTC; for example, 2.5 seconds past it gives
			// 2500. It is recomputed before each retry, so every removal attempt gets its own
			// transaction id.
			long unixTimestamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
			
			// The id is built from the player's user name, that timestamp and the name of the
			// table the removal writes to.
			Guid reqGuid = TransactionsManager.NextRequestTransactionIdForTable(playerProfileComponent.FedId.Username, unixTimestamp, "GoldenCatStarOwnedRemove");

			// Removes every selected hero, not only those matched above; all further work runs in
			// this callback, and each branch below ends in exactly one invocation of the caller's
			// callback.
			playerProfileComponent.GoldenCatsStarOwnedRemove(reqGuid, materialUniqueIdsArray, delegate (UserInterfaceRequestResponse uir)
			{

				// The empty catch keeps a failing log call from stopping the handling of the
				// removal's answer.
				try
				{
					Ixtarex.Log.Info("FusionGoldenCatStarOwnedRemove Data" + " " + uir.ErrorMessage, "FusionComponent");
				}
				catch { }

				// A first removal that reports Ok without asking for a sync collects at once. A
				// normal sync allows one retry. If that retry asks for a force sync, one more
				// retry follows. That makes at most three removal attempts, and any other outcome
				// ends in Error.
				if (uir.ServerOutdated)
				{
					// REQUEST SYNC
					RequestSync(playerProfileComponent, delegate (UserInterfaceRequestResponse ur1)
					{
						// A failed sync ends the request with Error and no further removal is
						// tried.
						if (ur1.Status == UserInterfaceRequestResponse.RequestStatus.Success)
						{
							// RE-RUN THE FUSION REQUEST
							long _unixTimestamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;

							Guid _reqGuid = TransactionsManager.NextRequestTransactionIdForTable(playerProfileComponent.FedId.Username, _unixTimestamp, "GoldenCatStarOwnedRemove");

							// The same id array as the first attempt, under a new transaction id.
							playerProfileComponent.GoldenCatsStarOwnedRemove(_reqGuid, materialUniqueIdsArray, delegate (UserInterfaceRequestResponse uir2)
							{
								if (uir2.Status == UserInterfaceRequestResponse.RequestStatus.Success)
								{
									// Collection is given the first removal's ErrorMessage, not
									// this attempt's; the save is requested before the caller is
									// told Ok.
									var outcome = playerProfileComponent.CollectFusionRequest(fusionId, uir.ErrorMessage);
									playerProfileComponent.GuaranteeSave();
									callback?.Invoke(new FusionUserInterfaceRequestResponse(FusionUserInterfaceRequestResponse.FusionStatus.Ok, materialUniqueIds, outcome));
								}
								else if (uir2.ServerOutdated)
								{
									// A second outdated answer gets one forced sync and one last
									// removal attempt.
									playerProfileComponent.ForceRequestSync(delegate (UserInterfaceRequestResponse ur2)
									{
										if (ur2.Status == UserInterfaceRequestResponse.RequestStatus.Success)
										{
											// RE-RUN THE FUSION REQUEST
											long __unixTimestamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;

											Guid __reqGuid = TransactionsManager.NextRequestTransactionIdForTable(playerProfileComponent.FedId.Username, __unixTimestamp, "GoldenCatStarOwnedRemove");

											playerProfileComponent.GoldenCatsStarOwnedRemove(__reqGuid, materialUniqueIdsArray, delegate (UserInterfaceRequestResponse uir3)
											{
												// The third attempt is the last: anything but
												// Success answers Error.
												if (uir3.Status == UserInterfaceRequestResponse.RequestStatus.Success)
												{
													var outcome = playerProfileComponent.CollectFusionRequest(fusionId, uir.ErrorMessage);
													playerProfileComponent.GuaranteeSave();
													callback?.Invoke(new FusionUserInterfaceRequestResponse(FusionUserInterfaceRequestResponse.FusionStatus.Ok, materialUniqueIds, outcome));
												}
												else
												{
													callback?.Invoke(new FusionUserInterfaceRequestResponse(FusionUserInterfaceRequestResponse.FusionStatus.Error));
												}
											});
										}
										else
										{
											callback?.Invoke(new FusionUserInterfaceRequestResponse(FusionUserInterfaceRequestResponse.FusionStatus.Error));
										}
									});
								}
								else
								{
									// A failure without an outdated server is not retried.
									callback?.Invoke(new FusionUserInterfaceRequestResponse(FusionUserInterfaceRequestResponse.FusionStatus.Error));
								}
							});

						}
						else
						{
							callback?.Invoke(new FusionUserInterfaceRequestResponse(FusionUserInterfaceRequestResponse.FusionStatus.Error));
						}

					});
				}
				else if (uir.ServerOutdated)
				{
					playerProfileComponent.ForceRequestSync(delegate (UserInterfaceRequestResponse ur1)
					{
						if (ur1.Status == UserInterfaceRequestResponse.RequestStatus.Success)
						{
							// RE-RUN THE FUSION REQUEST
							long _unixTimestamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;

							Guid _reqGuid = TransactionsManager.NextRequestTransactionIdForTable(playerProfileComponent.FedId.Username, _unixTimestamp, "GoldenCatStarOwnedRemove");

							playerProfileComponent.GoldenCatsStarOwnedRemove(_reqGuid, materialUniqueIdsArray, delegate (UserInterfaceRequestResponse uir2)
							{
								if (uir2.Status == UserInterfaceRequestResponse.RequestStatus.Success)
								{
									var outcome = playerProfileComponent.CollectFusionRequest(fusionId, uir.ErrorMessage);
									playerProfileComponent.GuaranteeSave();
									callback?.Invoke(new FusionUserInterfaceRequestResponse(FusionUserInterfaceRequestResponse.FusionStatus.Ok, materialUniqueIds, outcome));
								}
								else if (uir2.ServerOutdated)
								{
									playerProfileComponent.ForceRequestSync(delegate (UserInterfaceRequestResponse ur2)
									{
										if (ur2.Status == UserInterfaceRequestResponse.RequestStatus.Success)
										{
											// RE-RUN THE FUSION REQUEST
											long __unixTimestamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;

											Guid __reqGuid = TransactionsManager.NextRequestTransactionIdForTable(playerProfileComponent.FedId.Username, __unixTimestamp, "GoldenCatStarOwnedRemove");

											playerProfileComponent.GoldenCatsStarOwnedRemove(__reqGuid, materialUniqueIdsArray, delegate (UserInterfaceRequestResponse uir3)
											{
												if (uir3.Status == UserInterfaceRequestResponse.RequestStatus.Success)
												{
													var outcome = playerProfileComponent.CollectFusionRequest(fusionId, uir.ErrorMessage);
													playerProfileComponent.GuaranteeSave();
													callback?.Invoke(new FusionUserInterfaceRequestResponse(FusionUserInterfaceRequestResponse.FusionStatus.Ok, materialUniqueIds, outcome));
												}
												else
												{
													callback?.Invoke(new FusionUserInterfaceRequestResponse(FusionUserInterfaceRequestResponse.FusionStatus.Error));
												}
											});
										}
										else
										{
											callback?.Invoke(new FusionUserInterfaceRequestResponse(FusionUserInterfaceRequestResponse.FusionStatus.Error));
										}
									});
								}
								else
								{
									callback?.Invoke(new FusionUserInterfaceRequestResponse(FusionUserInterfaceRequestResponse.FusionStatus.Error));
								}
							});

						}
						else
						{
							callback?.Invoke(new FusionUserInterfaceRequestResponse(FusionUserInterfaceRequestResponse.FusionStatus.Error));
						}
					});
				}
				else if (uir.Status == UserInterfaceRequestResponse.RequestStatus.Success)
				{
					// The fused result comes from the profile; the response hands back the
					// caller's ids together with that outcome.
					var outcome = playerProfileComponent.CollectFusionRequest(fusionId, uir.ErrorMessage);
					playerProfileComponent.GuaranteeSave();
					callback?.Invoke(new FusionUserInterfaceRequestResponse(FusionUserInterfaceRequestResponse.FusionStatus.Ok, materialUniqueIds, outcome));
				}
				else
				{
					// Any other first outcome ends with Error and no retry.
					callback?.Invoke(new FusionUserInterfaceRequestResponse(FusionUserInterfaceRequestResponse.FusionStatus.Error));
				}

			});
		}

		/// <summary>
		/// The recipe of that fusion in the fusion table (null when there is none).
		/// </summary>
		private FusionCombinationData GetFusionMaterialFromId(string fusionId)
		{
			// Null both when no recipe has this FusionId and when the table has not been loaded
			// yet; with duplicate ids the first row wins.
			return fusionRecipes?.Find(recipe => recipe.FusionId == fusionId);
		}

		/// <summary>
		/// Whether the player's hero of that unique id can stand for the recipe's material: the
		/// material's hero, at its star and level or above.
		/// </summary>
		private static bool IsMaterial(PlayerProfileComponent playerProfileComponent, int uniqueId, FusionMaterialData material)
		{
			// A null hero list, or an id the player does not own, gives no hero, so the id is not
			// a material.
			HeroDef hero = playerProfileComponent.Heroes?.Find(h => h.UniqueID == uniqueId);
			// Star and level are minimums: for a material of star 3 and level 10, a hero at star 4
			// level 10 qualifies, one at star 4 level 9 does not.
			return hero != null && hero.HeroID == material.HeroId && hero.DisplayStar >= material.DisplayStar && hero.DisplayLevel >= material.DisplayLevel;
		}

		/// <summary>
		/// The player's profile is brought up to date with the server's; the profile has no lighter
		/// sync than its forced one.
		/// </summary>
		private void RequestSync(PlayerProfileComponent playerProfileComponent, Action<UserInterfaceRequestResponse> callback)
		{
			// Passes the caller's callback straight through, so it receives the forced sync's own
			// response.
			playerProfileComponent.ForceRequestSync(callback);
		}

		// FOR DEBUGGING ONLY
		public void DebugGiveFusionMaterials(PlayerProfileComponent playerProfileComponent, string fusionId, Action<DebugGiveFusionMaterialsResponse> callback)
		{
			var fusionMaterials = GetFusionMaterialFromId(fusionId);

			// Maps a hero id to how many heroes of that id to give.
			var missingMaterials = new Dictionary<string, int>();

			// Each material hero the player owns none of is given.
			for (int i = 0; i < fusionMaterials.Materials.Count; i++)
			{
				// Only the hero id is checked, not star or level, so owning any hero of that id
				// counts as having the material. Example: a recipe of A, A and B with only B owned
				// gives {A: 2}; owning one low-star A gives nothing for A.
				if (!playerProfileComponent.Heroes.Exists(hero => hero.HeroID == fusionMaterials.Materials[i].HeroId))
				{
					if (missingMaterials.ContainsKey(fusionMaterials.Materials[i].HeroId))
						missingMaterials[fusionMaterials.Materials[i].HeroId]++;
					else
						missingMaterials.Add(fusionMaterials.Materials[i].HeroId, 1);
				}
			}

			// Nothing is given and no sync is made; the list in the answer is null.
			if (missingMaterials.Count == 0)
			{
				callback?.Invoke(new DebugGiveFusionMaterialsResponse(DebugGiveFusionMaterialsResponse.DebugGiveFusionMaterialsStatus.AlreadyHaveAllMaterials, null));
				return;
			}

			var catsAdded = new List<int>();

			foreach (KeyValuePair<string, int> pair in missingMaterials)
			{
				for (int i = 0; i < pair.Value; i++)
				{
					// The same value 1 is passed for every hero given, whatever star or level the
					// recipe asks for.
					int fusionLevel = 1;

					var nextStar = playerProfileComponent.GiveGoldenCat(pair.Key, fusionLevel);

					// A null result means no hero was given, and it is left out of the ids
					// reported back.
					if (nextStar != null)
						catsAdded.Add(nextStar.UniqueID);
				}
			}

			// Let's force a flush here.
			playerProfileComponent.GuaranteeSave();

			// The answer waits for the sync: Ok with the given ids only when it succeeds,
			// otherwise Error with no list, though the heroes were already given.
			playerProfileComponent.ForceRequestSync(delegate (UserInterfaceRequestResponse ur)
			{
				if (ur.Status != UserInterfaceRequestResponse.RequestStatus.Success)
				{
					callback?.Invoke(new DebugGiveFusionMaterialsResponse(DebugGiveFusionMaterialsResponse.DebugGiveFusionMaterialsStatus.Error, null));
				}
				else
				{
					callback?.Invoke(new DebugGiveFusionMaterialsResponse(DebugGiveFusionMaterialsResponse.DebugGiveFusionMaterialsStatus.Ok, catsAdded));
				}
			});
		}
	
	}
}
