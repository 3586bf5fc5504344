/*
 * Runs a loading sequence one stage per frame: it saves inventory, goals, progress and tutorials,
 * loads the decor scene once, then asks the load manager for the queued level and sets
 * IsLoadingStarted.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour 
{
	public static bool IsLoadingStarted = false;
	
	private int stage;
	
	private AsyncOperation asyncop = null;


	private void Awake()
	{
		IsLoadingStarted = false;
	}
	
	private void Update()
	{
		switch (stage)
		{
			case 0:
				InventoryManager.Instance.WriteToFile();
				break;
				
			case 1:
				SecondaryGoalManager.Instance.SaveProgression();
				break;
				
			case 2:
				GameProgressManager.Instance.WriteToFile(false);
				break;
				
			case 3:
				TutorialManager.Instance.SaveTutorials();
				break;
				
			case 4: // load decor
				if (GameManager.Instance.Environment == null)
				{
					// The increment at the end moves on to stage 5, which polls this operation; if
					// the environment already exists, setting 5 here makes the increment skip
					// straight to stage 6.
					asyncop = Application.LoadLevelAdditiveAsync("Decor");
				}
				else
				{
					stage = 5;
				}
				break;

			case 5: // get reference
				if (asyncop != null)
				{
					if (asyncop.isDone == true)
					{
						GameManager gmi = GameManager.Instance;
						gmi.Environment = GameObject.Find("_Environment");
						gmi.Environment.transform.parent = Bootstrap.Instance.transform; // Parent it as a Child of Bootstrap, so it's always present.
						gmi.Environment.SetActive(false); // By default hide it, so it only shows when needed.
						asyncop = null;
						
						System.GC.Collect();
					}
					else 
					{
						// Setting 4 lets the increment bring this back to 5, so the check repeats
						// every frame until the load is done.
						stage = 4;
					}
				}
				break;

			case 6:
				// Disable the FX/folliage background.
				if (CameraManager.Instance != null)
				{
					CameraManager.Instance.ShowEnvironmentBackground(false);
				}				
				
				// load the next level
				if (!string.IsNullOrEmpty(LevelLoaderHelper.NextLevelToLoad))
				{
					LoadManager.Instance.Load(LevelLoaderHelper.NextLevelToLoad);
					IsLoadingStarted = true;
				}
				break;
				
			default:
				break;
		}
		
		stage++;
	}
}
