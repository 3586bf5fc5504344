/*
 * The rules the game's data classes carry, checked on the containers loaded from the shipped data
 * files (Resources/… through Resources.Load, Data/<TypeName>.json through the scene-field fill):
 * the catalog's lists, the chunk picks' exclusions and the consistency of courses, chunks,
 * difficulties, goals and the localization counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Tests in this named collection run one after another, not in parallel, which the
	/// constructor's reset of the static Host relies on.
	/// </summary>
	[Collection("PersistentDataPath")]
	public class DataTests
	{
		/// <summary>Each test reads the shipped files afresh.</summary>
		public DataTests()
		{
			// xUnit builds a new instance for every test method, so this reset runs before each
			// one.
			Host.Reset();
		}

		/// <summary>Carries the Data/ containers the tests read, as AssetsManagerGameObject does in a scene.</summary>
		public class DataHolder : MonoBehaviour
		{
			public CatalogDataContainer Catalog;
			public CourseDataContainer Courses;
			public ChunkDataContainer Chunks;
			public SeasonDifficultyDataContainer Difficulties;
			public ChestContentDataContainer Chests;
			public SecondaryGoalDataContainer Goals;
		}

		/// <summary>
		/// The holder's fields stay null until Host.FillSerializedFields runs on its GameObject, so
		/// the holder is returned only after the fill.
		/// </summary>
		private static DataHolder LoadData()
		{
			GameObject go = new GameObject("DataHolder");
			DataHolder holder = go.AddComponent<DataHolder>();
			Host.FillSerializedFields(go);
			return holder;
		}

		private static CharacterDataContainer LoadCharacters()
		{
			// Resources.Load gives null for a missing asset and the cast passes null through, so a
			// missing file shows up as a NullReferenceException in the caller.
			return (CharacterDataContainer)Resources.Load("Characters/Characters");
		}

		[Fact]
		public void GoalDataDefinesEveryGoalOnceInAnOrderTheSaveFileCanMatch()
		{
			List<SecondaryGoalDataContainer.GoalValues> list = LoadData().Goals.GetGoalsListContainer();
			// COUNT is left out of the expected ids, and the later assertion that it is the enum's
			// last value makes sure only that end marker is dropped.
			GoalID[] ids = ((GoalID[])Enum.GetValues(typeof(GoalID))).Where(x => x != GoalID.COUNT).ToArray();

			// Both sides are sorted, so the order of the data doesn't matter here, but a goal that
			// is missing or listed twice still fails.
			Assert.Equal(ids.OrderBy(x => x), list.Select(x => x.GoalId).OrderBy(x => x));
			Assert.Equal(GoalID.COUNT, ((GoalID[])Enum.GetValues(typeof(GoalID))).Last());
			// The progress file is searched by substring: a goal name must not contain the name of
			// a goal defined after it.
			for (int i = 0; i < list.Count; i++)
			{
				// Each pair is checked once, the later name against the earlier one: a goal Jump
				// defined after JumpTwice fails, as "JumpTwice" contains "Jump", while the reverse
				// order passes.
				for (int j = i + 1; j < list.Count; j++)
				{
					Assert.DoesNotContain(list[j].GoalId.ToString(), list[i].GoalId.ToString());
				}
			}
		}

		[Fact]
		public void CatalogHoldsEveryItemTheCodeNamesWithItsEffect()
		{
			GameObject go = new GameObject("CatalogManager");
			CatalogManager catalog = go.AddComponent<CatalogManager>();
			catalog.SetCatalogDataContainer(LoadData().Catalog);

			// Real-money products, by the ids the code uses.
			Assert.NotNull(catalog.GetRealMoneyItem(CatalogManager.STARTER_PACK_ITEM_ID).PackItems[0].Item.GetComponent<PurchasedItemStarterPack>());
			Assert.NotNull(catalog.GetRealMoneyItem(CatalogManager.STARGATE_UNLOCK_ITEM_ID).PackItems[0].Item.GetComponent<PurchasedItemUnlockNextSeason>());
			foreach (string managed in CatalogManager.ManagedProducts)
			{
				Assert.NotNull(catalog.GetRealMoneyItem(managed));
			}
			Assert.Equal(5, catalog.GetSoftCurrencyCatalogData().Length);
			Assert.All(catalog.GetSoftCurrencyCatalogData(), x => Assert.True(x.PackItems[0].Item.GetComponent<PurchasedItemSoftCurrency>().SoftCurrencyAmount > 0));
			Assert.Equal(5, catalog.GetHardCurrencyCatalogData().Length);
			Assert.All(catalog.GetHardCurrencyCatalogData(), x => Assert.True(x.PackItems[0].Item.GetComponent<PurchasedItemHardCurrency>().HardCurrencyAmount > 0));
			Assert.Contains(catalog.GetSpecialItemsCatalogData(), x => x.Type == StoreItem.ItemType.UltimatePack);

			// Each real-money product also has its regular-price twin.
			Assert.Equal(catalog.GetRealMoneyCatalogData().Select(x => x.ItemId + "_catalog"), catalog.GetRealMoneyRegularPriceCatalogData().Select(x => x.ItemId));

			// In-game items.
			Assert.All(catalog.GetSingleConsumablesCatalogData(), x => Assert.NotNull(x.PackItems[0].Item.GetComponent<PurchasedItemConsumable>()));
			Assert.Equal(new[] { 1, 5, 10 }, catalog.GetCharacterLevelUpgradeData().Select(x => x.PackItems[0].Item.GetComponent<PurchasedItemCharacterUpgrade>().LevelsCount));
			Assert.NotNull(catalog.GetInGameMoneyItem(CatalogManager.COURSE_OF_THE_DAY_RETRY_ID).PackItems[0].Item.GetComponent<PurchasedItemCourseOfTheDayRetry>());
			// Replace is case-sensitive, so the refill id differs from the starter-pack id only
			// where that id spells "starterpack" exactly.
			string refill = CatalogManager.STARTER_PACK_ITEM_ID.Replace("starterpack", "RefillEnergy");
			Assert.NotNull(catalog.GetInGameMoneyItem(refill).PackItems[0].Item.GetComponent<PurchasedItemRefillEnergy>());

			// Every character and costume can be bought and unlocks itself; defaults stay out of the store.
			foreach (CharacterData character in LoadCharacters().CharacterList)
			{
				StoreItem characterItem = catalog.GetInGameMoneyItem(character.StoreId);
				Assert.Equal(character.StoreId, characterItem.PackItems[0].Item.GetComponent<PurchasedItemCharacter>().CharacterKey);
				foreach (CostumeData costume in character.Costumes)
				{
					StoreItem costumeItem = catalog.GetInGameMoneyItem(costume.StoreId);
					Assert.Equal(costume.StoreId, costumeItem.PackItems[0].Item.GetComponent<PurchasedItemCharacterCostume>().CostumeKey);
					// Index 1 must be hidden and Index 2 shown: a costume is in the store exactly
					// when its Index is above 1.
					Assert.Equal(costume.Index > 1, costumeItem.ShowInStore);
				}
			}
			Assert.DoesNotContain(catalog.GetCharactersAndCostumesCatalogData(), x => x.ItemId == "character.SurferPirateBoy");
		}

		[Fact]
		public void CoursesAreBuiltFromKnownChunksAndHaveADifficulty()
		{
			DataHolder data = LoadData();

			CourseData first = data.Courses.Courses[0];
			Assert.True(first.IsTutoritalteVel());
			Assert.Equal("S1E1C1", first.ToString());
			// Equality here goes through CourseData.Equals, and a triple with no course, such as
			// (3, 1, 1), gives null.
			Assert.Equal(new CourseData(1, 2, 3), data.Courses.GetCourse(1, 2, 3));
			Assert.Null(data.Courses.GetCourse(3, 1, 1));
			Assert.True(new CourseData(0, 0, 0).IsCourseOfTheDay());
			Assert.False(new CourseData(1, 1, 2).IsTutoritalteVel());
			Assert.Equal(10203, new CourseData(1, 2, 3).GetLeaderboardId());

			foreach (CourseData course in data.Courses.Courses)
			{
				// A course code joins chunk ids with '-': "3-17-4" gives chunks 3, 17 and 4, of
				// which the first must be a StartZone and the last an EndZone.
				ChunkData[] chunks = course.Code.Split('-').Select(x => data.Chunks.GetChunkById(int.Parse(x))).ToArray();
				Assert.All(chunks, Assert.NotNull);
				Assert.Equal(ChunkData.ChunkType.StartZone, chunks.First().Type);
				Assert.Equal(ChunkData.ChunkType.EndZone, chunks.Last().Type);
				Assert.NotNull(data.Difficulties.GetSeasonDifficulty(course.Season).GetEpisodeDifficulty(course.Episode).GetRoundDifficulty(course.CourseNumber));
				Assert.NotNull(data.Chests.GetChestContent(course.Season));
			}
			// Season 7 must give the content whose Season is 2, so the lookup is not an exact
			// match on the season.
			Assert.Equal(2, data.Chests.GetChestContent(7).Season);
		}

		[Fact]
		public void ChunkPicksHonourTypeExclusions()
		{
			ChunkDataContainer chunks = LoadData().Chunks;

			Assert.Equal(ChunkData.ChunkType.StartZone, chunks.GetRandomSpecificType(ChunkData.ChunkType.StartZone).Type);
			ChunkData.ChunkType[] zones = { ChunkData.ChunkType.StartZone, ChunkData.ChunkType.EndZone, ChunkData.ChunkType.Checkpoint };
			// The exclusions change the shared container, and the finally removes them even when
			// an assertion fails, so the draws after it see every type again.
			try
			{
				Array.ForEach(zones, chunks.AddTypeToExclude);
				// With the three zone types excluded, each of the fifty random draws must be an
				// Obstacle or a BigBall, and each Easy pick must be an Obstacle.
				for (int i = 0; i < 50; i++)
				{
					ChunkData.ChunkType type = chunks.GetRandomChunk().Type;
					Assert.True(type == ChunkData.ChunkType.Obstacle || type == ChunkData.ChunkType.BigBall);
					Assert.Equal(ChunkData.ChunkType.Obstacle, chunks.GetRandomSpecificDifficulty(ChunkData.ChunkDifficulty.Easy).Type);
				}
			}
			finally
			{
				Array.ForEach(zones, chunks.RemoveTypeToExclude);
			}
			// At least one of 100 random draws must now be some other type, which shows the
			// exclusions were removed.
			Assert.Contains(Enumerable.Range(0, 100).Select(i => chunks.GetRandomChunk().Type), x => x != ChunkData.ChunkType.Obstacle && x != ChunkData.ChunkType.BigBall);
			Assert.Null(chunks.GetRandomSpecificDifficulty((ChunkData.ChunkDifficulty)99));
		}

		[Fact]
		public void LocalizationCountsAreIntegers()
		{
			string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt"));
			// Lines without '=' are skipped and each line is split at its first '=', so "A=b=c"
			// gives key "A" and value "b=c"; a repeated key makes ToDictionary throw.
			Dictionary<string, string> table = lines.Where(x => x.Contains('=')).ToDictionary(x => x.Substring(0, x.IndexOf('=')), x => x.Substring(x.IndexOf('=') + 1));

			// int.Parse throws if a count isn't an integer; every tip from 1 up to that count must
			// then have its own key.
			int loadingTips = int.Parse(table["UI_Number_Of_Loading_Tips"]);
			int survivalTips = int.Parse(table["UI_Number_Of_Survival_Tips"]);
			for (int i = 1; i <= loadingTips; i++)
			{
				Assert.True(table.ContainsKey("Loading_Tip_" + i));
			}
			for (int i = 1; i <= survivalTips; i++)
			{
				Assert.True(table.ContainsKey("Survival_Tip_" + i));
			}
		}
	}
}
