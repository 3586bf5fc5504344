/*
 * One course chunk: its id, the prefab name under Resources/CourseChunks, what kind of section it
 * is, how hard it is, and whether the generator and the editor may use it.
 */
using System;

[Serializable]
public class ChunkData
{
	public enum ChunkType { StartZone, EndZone, Checkpoint, Obstacle, BigBall }

	public enum ChunkDifficulty { Easy, Medium, Hard }

	public int Id;
	/// <summary>Prefab name, loaded from "CourseChunks/" + Name.</summary>
	public string Name;
	public ChunkType Type;
	public ChunkDifficulty Difficulty;
	public bool Available = true;

	/// <summary>False for chunks kept in the asset but withdrawn from courses and the editor.</summary>
	public bool IsAvailableChunk()
	{
		return Available;
	}
}
