/*
 * Runs before the Bootstrap scene on Android. Awake sets the allowed rotations to landscape only.
 * Start then checks for the Google Play expansion (OBB) file. If the main OBB is present,
 * Bootstrap loads at once. If not, a download is requested and a coroutine checks every half
 * second until the file appears, opens it through WWW, and only then continues.
 */
using UnityEngine;
using System.IO;
using System.Collections;

/**
 * This class allows me to load the Bootstrap scene only once all the resource files have been downloaded.
 */
public class FirstSceneLoader : MonoBehaviour {
    void Awake() {
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        // The right-landscape flag set just above is overwritten by the device's auto-rotation
        // setting.
        Screen.autorotateToLandscapeRight = AndroidNative.IsAutoRotationEnabled();
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

	// Use this for initialization
	void Start () 
    {
        string expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null) {
            // Without an expansion path, the app stays in this scene and never loads Bootstrap.
            return;
        } else {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
            if (mainPath != null) {
                Application.LoadLevel("Bootstrap");
            }

            if (mainPath == null) {
                GooglePlayDownloader.FetchOBB();
                StartCoroutine(DownloadOBBSequence(expPath));
            }
		}
	}

    IEnumerator DownloadOBBSequence(string expPath)
    {
        string mainPath;
        // The path stays null until the download has produced the main OBB file, so this loop has
        // no time limit.
        do {
            yield return new WaitForSeconds(0.5f);

            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

        } while (mainPath == null);

        string uri = "file://" + mainPath;
        // Reads the file through a local file URI with cache version 0; only an error-free load
        // lets the game continue.
        WWW www = WWW.LoadFromCacheOrDownload(uri, 0);

        yield return www;
        if (www.error == null) {
            Application.LoadLevel("Bootstrap");
        } else {
            // invalid file, we probably don't have an SD card to save the download
            // try deleting it
            try {
                File.Delete(mainPath);
            } catch {}
        }
	}
}
