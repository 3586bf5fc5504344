/*
 * Component holding a file name and a persistent-directory constant; its Awake does nothing.
 */
using UnityEngine;

public class TestReadWrite : MonoBehaviour
{

	void Awake()
	{
	}

    private const FileHandler.DirectoryType directory = FileHandler.DirectoryType.PERSISTENT;
    public string fileToSave = "test";
}
