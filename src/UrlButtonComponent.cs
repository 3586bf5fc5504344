/*
 * Holds a link looked up in Localization by resource name during Start; Url stays null until Start
 * runs.
 */
using UnityEngine;

public class UrlButtonComponent : MonoBehaviour 
{
	#region Fields
	[SerializeField]
	private string _resourceName;
	
	private string _url;
	
	#endregion
	#region MonoBehaviour
	
	private void Start()
	{
		_url = Localization.Get (_resourceName);
	}
	
	#endregion
	
	#region Properties
	public string Url
	{
		get
		{
			return _url;
		}
	}
	#endregion
}
