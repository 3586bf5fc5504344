/*
 * Acts as a singleton front for chunk selection and loading over a ChunkDataContainer, which
 * SetChunkDataContainer must supply before the container-backed calls, since they dereference it.
 * Chunk prefabs load from Resources under CourseChunks/ plus the chunk name and are instantiated
 * with no rotation. Next and previous lookups walk the container's sorted array cyclically,
 * skipping chunks that are not available.
 */
using System;
using UnityEngine;

public class ChunksManager
{
	private ChunksManager() { }

	private static ChunksManager _instance = new ChunksManager();
	public static ChunksManager Instance { get { return _instance; } }

	private ChunkDataContainer _chunkDataContainer;
	private GameObject _chunksParentObject;

	private const string CHUNKS_FOLDER_PATH = "CourseChunks/";

	public void SetChunkDataContainer(ChunkDataContainer chunkDataContainer)
	{
		_chunkDataContainer = chunkDataContainer;
	}

	public void AddTypeToExclude(ChunkData.ChunkType type)
    {
        _chunkDataContainer.AddTypeToExclude(type);
    }

    public void RemoveTypeToExclude(ChunkData.ChunkType type)
    {
        _chunkDataContainer.RemoveTypeToExclude(type);
    }

    public ChunkData GetChunkById(int id)
    {
        return _chunkDataContainer.GetChunkById(id);
    }

	public GameObject InstantiateChunkAtPosition(GameObject gameObject, Vector3 position)
	{
		return UnityEngine.Object.Instantiate(gameObject, position, Quaternion.identity) as GameObject;
	}

	/// <summary>
	/// Returns null for a null chunk or an empty name.
	/// </summary>
	public GameObject LoadChunk(ChunkData chunkData)
	{
		if (chunkData != null && !String.IsNullOrEmpty(chunkData.Name))
		{
			return Resources.Load(CHUNKS_FOLDER_PATH + chunkData.Name, typeof(GameObject)) as GameObject;
		}

		return null;
	}

	/// <summary>
	/// Finds the current chunk's position by Id and takes the one after it, wrapping around: with 4
	/// chunks and the current one at 3, index 4 becomes 0. An Id that is not found gives FindIndex
	/// -1, so the result is the first chunk. If that one is unavailable, up to Length - 1 further
	/// positions are tried, and if none is available the current chunk is returned.
	/// </summary>
	public ChunkData GetNextChunkData(ChunkData currentChunkData, ChunkDataContainer.SortType sortType)
	{
		ChunkData[] sortedChunkData = _chunkDataContainer.Sort(sortType, false);

		int index = Array.FindIndex(sortedChunkData, x => x.Id == currentChunkData.Id) + 1;

		if (index >= sortedChunkData.Length)
		{
			index = 0;
		}
        
        if (!sortedChunkData[index].IsAvailableChunk())
        {
            for (int i = 1; i < sortedChunkData.Length; i++)
            {
                index = (index + 1) % sortedChunkData.Length;
                if (sortedChunkData[index].IsAvailableChunk())
                {
                    return sortedChunkData[index];
                }
            }
            return currentChunkData;
        }
        
        return sortedChunkData[index];
	}

	/// <summary>
	/// Mirrors GetNextChunkData but steps backward, wrapping to the last chunk, including when the
	/// current Id is not found (index -2). The scan adds Length before the modulo to keep the index
	/// non-negative.
	/// </summary>
	public ChunkData GetPreviousChunkData(ChunkData currentChunkData, ChunkDataContainer.SortType sortType)
	{
		ChunkData[] sortedChunkData = _chunkDataContainer.Sort(sortType, false);

		int index = Array.FindIndex(sortedChunkData, x => x.Id == currentChunkData.Id) - 1;

		if (index < 0)
		{
			index = sortedChunkData.Length - 1;
		}
        
        if (!sortedChunkData[index].IsAvailableChunk())
        {
            for (int i = 1; i < sortedChunkData.Length; i++)
            {
                index = (index - 1 + sortedChunkData.Length) % sortedChunkData.Length;
                if (sortedChunkData[index].IsAvailableChunk())
                {
                    return sortedChunkData[index];
                }
            }
            return currentChunkData;
        }
        
        return sortedChunkData[index];
	}

	public ChunkData GetRandomChunk()
	{
        return _chunkDataContainer.GetRandomChunk();
	}

	public ChunkData GetRandomChunkOfType(ChunkData.ChunkType type)
	{
        return _chunkDataContainer.GetRandomSpecificType(type);
	}

	public ChunkData GetRandomStartZone()
	{
		return GetRandomChunkOfType(ChunkData.ChunkType.StartZone);
	}

	public ChunkData GetRandomEndZone()
	{
		return GetRandomChunkOfType(ChunkData.ChunkType.EndZone);
	}

	public ChunkData GetRandomCheckpoint()
	{
		return GetRandomChunkOfType(ChunkData.ChunkType.Checkpoint);
	}

	public ChunkData GetRandomChunkOfDifficulty(ChunkData.ChunkDifficulty difficulty)
	{
		return _chunkDataContainer.GetRandomSpecificDifficulty(difficulty);
	}
}
