/*
 * Base component whose subclasses grant a purchased item's effect through ApplyItemEffect.
 */
using UnityEngine;

public abstract class PurchasedItem : MonoBehaviour
{
	public abstract void ApplyItemEffect( bool saveRightAway = true );
}
