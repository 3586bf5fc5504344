/*
 * Shows one localized loading tip and rotates through the tips across sessions.
 */
using UnityEngine;
using System;

public class LoadingScreenUI : MonoBehaviour 
{
	private const string kTipIndex = "Loading_Tip_Index";
	
	public UILabel ToolTipLabel;
	
	private int _counter;
	private int _numLoadingTips;
	
	private void Start()
	{
		_counter = PlayerPrefs.GetInt(kTipIndex, 1);
		_numLoadingTips = Convert.ToInt32(Localization.Get("UI_Number_Of_Loading_Tips"));
		
		ToolTipLabel.text = Localization.Get("Loading_Tip_" + _counter);
		
		// Wraps within 1..count: with 5 tips, 5 becomes 1 and 3 becomes 4.
		_counter = _counter % _numLoadingTips + 1;
		
		PlayerPrefs.SetInt(kTipIndex, _counter);
	}
}
