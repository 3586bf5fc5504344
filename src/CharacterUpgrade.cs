/*
 * Store entry for a character upgrade that always shows its quantity label. When EnabledState is
 * false it shows a disabled overlay and turns off the buy button's collider.
 */
using UnityEngine;

public class CharacterUpgrade : UIStoreItem {

	public EnableComponent CurrentState;

	/// <summary>
	/// Read by SetData, so it must be set before each refresh.
	/// </summary>
	public bool EnabledState
	{
		get;
		set;
	}
	
	public override void SetData()
	{
		base.SetData();

		if (LblQuantity != null)
		{
			NGUITools.SetActive(LblQuantity.gameObject, true);
		}
		CurrentState.DisabledComponent.SetActive(!EnabledState);
		CurrentState.BuyButton.GetComponent<BoxCollider>().enabled = EnabledState;
    }

    [System.Serializable]
    public class EnableComponent
    {
        public GameObject DisabledComponent;
        public GameObject BuyButton;
    }
}
