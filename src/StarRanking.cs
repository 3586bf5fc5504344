/*
 * Shows one rating star as filled or empty. With IsUsingAlternateSprite it swaps between two
 * sprites; otherwise it tints the single star white for filled and black for empty.
 */
using UnityEngine;

public class StarRanking : MonoBehaviour
{
	[SerializeField] private UISprite _star;
	[SerializeField] private UISprite _alternateStar;
	public bool IsUsingAlternateSprite = false;
	
	private bool _isFull = true;
	public bool IsFull
	{
		get { return _isFull; }
		set 
		{ 
			_isFull = value;
			
			if (_isFull)
			{
				if (IsUsingAlternateSprite)
				{
					NGUITools.SetActive(_alternateStar.gameObject, false);	
					NGUITools.SetActive(_star.gameObject, true); 
				}
				else
				{
					_star.color = Color.white;
				}
			}
			else
			{
				if (IsUsingAlternateSprite)
				{
					NGUITools.SetActive(_alternateStar.gameObject, true);	
					NGUITools.SetActive(_star.gameObject, false); 
				}
				else
				{
					_star.color = Color.black;
				}
			}
		}
	}
	
	void Awake()
	{
		// Every star starts empty. IsUsingAlternateSprite has to be set in the inspector for swap
		// mode to apply to this first assignment.
		IsFull = false;
	}
}
