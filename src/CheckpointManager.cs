/*
 * Orders a level's checkpoints and tracks the player's progress through them. Checkpoints register
 * into a static list, and the first query builds a linked structure sorted by x position. Full
 * checkpoints chain through Next and Previous, and the subcheckpoints between two full ones hang
 * under the earlier one and chain on to the later one. The manager tracks the last full
 * checkpoint, the last subcheckpoint and the farthest one reached. CheckpointEntered advances
 * them, forward steps go through a checkpoint's OnTriggerEnter(null), and backward steps move the
 * pointers directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckpointManager
{
	private CheckpointManager() {}

	private static CheckpointManager _instance = new CheckpointManager();
	public static CheckpointManager Instance { get { return _instance; } }

	private Checkpoint _startCheckpoint;
	private Checkpoint _lastCheckpoint;
	private Checkpoint _lastSubcheckpoint;
	private Checkpoint _farthestCheckpointReached;
	
	/// <summary>
	/// Holds registered checkpoints only until the structure is built, when it is cleared.
	/// </summary>
	private static List<Checkpoint> _checkpointList = new List<Checkpoint>();
	
	private bool _hasStructureBeenDone;
	
	private static bool NullCheckpoint(Checkpoint checkpoint)
	{
		return checkpoint == null;
	}

	/// <summary>
	/// Builds the links once per level and is called at the top of every query. For example, with
	/// the sorted list F1, S1, S2, F2, S3: F1 and F2 link as Next and Previous. S1 and S2 get
	/// Parent F1, with F1.FirstSubcheckpoint = S1, S1.Next = S2, S2.Previous = S1 and S2.Next = F2.
	/// S3 gets Parent F2. A chain's first subcheckpoint gets no Previous. With nothing registered,
	/// the flag stays false and each query retries and returns null.
	/// </summary>
	private void CreateCheckpointStructure()
	{
		if (!_hasStructureBeenDone)
		{
			// Drops entries that compare equal to null, then sorts by x ascending.
			_checkpointList.RemoveAll(NullCheckpoint);
			_checkpointList.Sort(
				delegate(Checkpoint a, Checkpoint b)
				{
					return a.transform.position.x.CompareTo(b.transform.position.x);
				}
			);

			if (_checkpointList.Count > 0)
			{
				if (_checkpointList[0].IsSubcheckpoint)
				{
					Logger.LogError("The first checkpoint cannot be a subcheckpoint.\nThe game is now unstable.");	
				}
				
				_startCheckpoint = _checkpointList[0];
				_lastCheckpoint = _startCheckpoint;
				_farthestCheckpointReached = _startCheckpoint;
				
				Checkpoint lastFullCheckpoint = null;
				Checkpoint lastNonNullSubCheckpoint = null;
	
				foreach (Checkpoint checkpoint in _checkpointList)
				{
					if (!checkpoint.IsSubcheckpoint)
					{
						if (lastFullCheckpoint != null)
						{
							lastFullCheckpoint.NextCheckpoint = checkpoint;
							checkpoint.PreviousCheckpoint = lastFullCheckpoint;
						}
						else
						{
							_startCheckpoint = checkpoint;
						}
						
						if (lastNonNullSubCheckpoint != null)
						{
							lastNonNullSubCheckpoint.NextCheckpoint = checkpoint;
							lastNonNullSubCheckpoint = null;
						}
	
						lastFullCheckpoint = checkpoint;
					}
					else
					{
						if (lastNonNullSubCheckpoint != null)
						{
							lastNonNullSubCheckpoint.NextCheckpoint = checkpoint;
							checkpoint.PreviousCheckpoint = lastNonNullSubCheckpoint;
						}
						
						checkpoint.ParentCheckpoint = lastFullCheckpoint;
						if (lastFullCheckpoint.FirstSubcheckpoint == null)
						{
							lastFullCheckpoint.FirstSubcheckpoint = checkpoint;
						}
	
						lastNonNullSubCheckpoint = checkpoint;
					}
				}
				
				_checkpointList.Clear();
				_hasStructureBeenDone = true;
			}
		}
	}

	/// <summary>
	/// Returns progress to the start without rebuilding the links.
	/// </summary>
	public void ResetCheckpoints()
	{
		_lastCheckpoint = _startCheckpoint;
		_lastSubcheckpoint = null;
		_farthestCheckpointReached = _startCheckpoint;
	}
	
	public void DestroyStucture()
	{
		_startCheckpoint = null;
		_lastCheckpoint = null;
		_lastSubcheckpoint = null;
		_farthestCheckpointReached = null;
		_hasStructureBeenDone = false;
		_checkpointList.Clear();
	}
	
	public Checkpoint GetStartCheckPoint()
	{		
		CreateCheckpointStructure();
		
		return _startCheckpoint;
	}
	
	/// <summary>
	/// A registration after a build means a new set of checkpoints, so the old structure and list
	/// are wiped and this checkpoint starts the new list.
	/// </summary>
	public void RegisterCheckpoint(Checkpoint checkpoint)
	{
		if (_hasStructureBeenDone)
		{
			Logger.LogWarning("Registering a checkpoint after the structure has been done. It is probably a new level.\nPlease call CheckpointManager.Instance.DestroyStructure()");
			DestroyStucture();
		}
		
		_checkpointList.Add(checkpoint);
	}
	
	public Checkpoint GetLastCheckpoint()
	{
		CreateCheckpointStructure();

		return _lastCheckpoint;
	}

	public Checkpoint GetLastSubcheckpoint()
	{
		CreateCheckpointStructure();

		if (_lastSubcheckpoint)
		{
			return _lastSubcheckpoint;
		}

		return _lastCheckpoint;
	}

	/// <summary>
	/// Advances by calling the next full checkpoint's own OnTriggerEnter with a null argument
	/// instead of assigning fields here; true only means that call was made.
	/// </summary>
	public bool SetNextCheckpointAsLast()
	{
		CreateCheckpointStructure();

		if (_lastCheckpoint && _lastCheckpoint.NextCheckpoint)
		{
			_lastCheckpoint.NextCheckpoint.OnTriggerEnter(null);
			return true;
		}

		return false;
	}

	/// <summary>
	/// With useFarthestCheckpoint set, it first moves both pointers to the farthest checkpoint
	/// reached. It then steps one position: from a subcheckpoint to its Next (the next
	/// subcheckpoint or the following full one), or from a full checkpoint to its first
	/// subcheckpoint, or to the next full checkpoint when there is none.
	/// </summary>
	public bool SetNextSubcheckpointAsLast(bool useFarthestCheckpoint = false)
	{
		CreateCheckpointStructure();
		
		if (useFarthestCheckpoint)
		{
			if (_farthestCheckpointReached.IsSubcheckpoint)
			{
				_lastCheckpoint = _farthestCheckpointReached.ParentCheckpoint;
				_lastSubcheckpoint = _farthestCheckpointReached;
			}
			else
			{
				_lastCheckpoint = _farthestCheckpointReached;
				_lastSubcheckpoint = null;
			}
		}
		
		if (_lastSubcheckpoint)
		{
			if (_lastSubcheckpoint.NextCheckpoint)
			{
				_lastSubcheckpoint.NextCheckpoint.OnTriggerEnter(null);
				return true;
			}	
		}
		else if (_lastCheckpoint)
		{
			if (_lastCheckpoint.FirstSubcheckpoint)
			{
				_lastCheckpoint.FirstSubcheckpoint.OnTriggerEnter(null);
				return true;
			}
			else
			{
				return SetNextCheckpointAsLast();
			}
		}
		
		return false;
	}
	
	public bool SetPreviousCheckpointAsLast()
	{
		CreateCheckpointStructure();

		if (_lastCheckpoint && _lastCheckpoint.PreviousCheckpoint)
		{
			_lastCheckpoint = _lastCheckpoint.PreviousCheckpoint;
			_lastSubcheckpoint = null;
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Steps back one position. At a first subcheckpoint, whose Previous is unset, it clears back
	/// to the parent full checkpoint. From a full checkpoint it walks the previous one's
	/// subcheckpoints to the last: with F1, S1, S2, F2 and F2 as last, the walk stops at S2 because
	/// S2.Next is F2, leaving F1 and S2.
	/// </summary>
	public bool SetPreviousSubcheckpointAsLast()
	{
		CreateCheckpointStructure();
		
		if (_lastSubcheckpoint)
		{
			Checkpoint candidate = _lastSubcheckpoint.PreviousCheckpoint;
			if (candidate)
			{
				_lastSubcheckpoint = candidate;
				return true;
			}
			else
			{
				_lastSubcheckpoint = null;
				return true;
			}
		}
		else if (_lastCheckpoint && _lastCheckpoint.PreviousCheckpoint)
		{
			Checkpoint lastSubcheckpoint = _lastCheckpoint.PreviousCheckpoint.FirstSubcheckpoint;

			if (lastSubcheckpoint)
			{
				while (lastSubcheckpoint.NextCheckpoint != _lastCheckpoint)
				{
					lastSubcheckpoint = lastSubcheckpoint.NextCheckpoint;
				}

				_lastCheckpoint = lastSubcheckpoint.ParentCheckpoint;
				_lastSubcheckpoint = lastSubcheckpoint;
				return true;
			}
			else
			{
				return SetPreviousCheckpointAsLast();
			}
		}
		
		return false;		
	}

	/// <summary>
	/// The farthest checkpoint only moves forward in x. A full checkpoint becomes last only if it
	/// lies ahead of the current one, playing its sound and notifying GameManager, yet entering any
	/// full checkpoint clears the last subcheckpoint. A subcheckpoint counts only when it sits
	/// under the current last full checkpoint.
	/// </summary>
	public void CheckpointEntered(Checkpoint checkpoint)
	{
		CreateCheckpointStructure();
		
		float currentPositionX = checkpoint.transform.position.x;

		if (_farthestCheckpointReached != null &&
		    _farthestCheckpointReached.transform.position.x < currentPositionX)
		{
			_farthestCheckpointReached = checkpoint;
		}

		if (_lastCheckpoint != null)
		{	
			if (!checkpoint.IsSubcheckpoint)
			{
				if (_lastCheckpoint.transform.position.x < currentPositionX)
				{
					_lastCheckpoint = checkpoint;
					
					if (checkpoint.ShouldPlaySound)
					{
						SellariaAudioManager.PlayEvent("AudioObjectEvent_Level_Checkpoint");
					}
					
					GameManager.Instance.OnCheckpointEntered();
				}

				_lastSubcheckpoint = null;
			}
			else if (checkpoint.ParentCheckpoint == _lastCheckpoint)
			{
				_lastSubcheckpoint = checkpoint;
				GameManager.Instance.OnCheckpointEntered();
			}
		}
	}
}
