/*
 * Asset listing every course chunk. Gives sorted copies of the list, lookups by id and random picks
 * by type or difficulty. Types added with AddTypeToExclude (start and end zones, checkpoints …)
 * are left out of the random picks that are not asked for a type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChunkDataContainer : ScriptableObject
{
	public enum SortType { Id, Name, Type, Difficulty }

	public List<ChunkData> Chunks = new List<ChunkData>();

	[NonSerialized]
	private List<ChunkData.ChunkType> _excluded;

	private List<ChunkData.ChunkType> _typesToExclude
	{
		get { return _excluded ?? (_excluded = new List<ChunkData.ChunkType>()); }
	}

	/// <summary>A copy of the chunks ordered by the key (ties by id), reversed when descending.</summary>
	public ChunkData[] Sort(SortType sortType, bool descending)
	{
		Func<ChunkData, IComparable> key = x => x.Id;
		switch (sortType)
		{
			case SortType.Name: key = x => x.Name; break;
			case SortType.Type: key = x => x.Type; break;
			case SortType.Difficulty: key = x => x.Difficulty; break;
		}
		ChunkData[] sorted = Chunks.OrderBy(key).ThenBy(x => x.Id).ToArray();
		if (descending)
		{
			Array.Reverse(sorted);
		}
		return sorted;
	}

	/// <summary>The chunk with this id, or null.</summary>
	public ChunkData GetChunkById(int id)
	{
		return Chunks.Find(x => x.Id == id);
	}

	/// <summary>A random available chunk whose type is not excluded, or null.</summary>
	public ChunkData GetRandomChunk()
	{
		return PickRandom(x => !_typesToExclude.Contains(x.Type));
	}

	/// <summary>A random available chunk of this type (exclusions do not apply), or null.</summary>
	public ChunkData GetRandomSpecificType(ChunkData.ChunkType type)
	{
		return PickRandom(x => x.Type == type);
	}

	/// <summary>A random available chunk of this difficulty whose type is not excluded, or null.</summary>
	public ChunkData GetRandomSpecificDifficulty(ChunkData.ChunkDifficulty difficulty)
	{
		return PickRandom(x => x.Difficulty == difficulty && !_typesToExclude.Contains(x.Type));
	}

	public void AddTypeToExclude(ChunkData.ChunkType type)
	{
		if (!_typesToExclude.Contains(type))
		{
			_typesToExclude.Add(type);
		}
	}

	public void RemoveTypeToExclude(ChunkData.ChunkType type)
	{
		_typesToExclude.Remove(type);
	}

	private ChunkData PickRandom(Predicate<ChunkData> match)
	{
		List<ChunkData> candidates = Chunks.FindAll(x => x.IsAvailableChunk() && match(x));
		return candidates.Count > 0 ? candidates[UnityEngine.Random.Range(0, candidates.Count)] : null;
	}
}
