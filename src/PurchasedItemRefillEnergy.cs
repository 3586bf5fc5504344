/*
 * Calls the energy system's full refill, then saves skills only when saveRightAway is true.
 */
using UnityEngine;

public class PurchasedItemRefillEnergy : PurchasedItemConsumable
{
	public PurchasedItemRefillEnergy()
	{

	}

	public override void ApplyItemEffect( bool saveRightAway = true)
	{
		GameManager.Instance.EnergySystem.RefillAllAvatar();

		if( saveRightAway )
		{
			SkillSetManager.Instance.SaveSkills();
		}
	}
}
