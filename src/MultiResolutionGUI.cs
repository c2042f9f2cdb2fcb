/*
 * Base component that picks, when it starts, one family of four GUI skins (regular, small, big,
 * huge) by screen width. Subclasses draw with the skins through the protected fields.
 */
using UnityEngine;

public class MultiResolutionGUI : MonoBehaviour {

	public GUISkin menuSkin4g;
	public GUISkin menuSkin3g;
	public GUISkin menuSkinIpad;
	
	public GUISkin menuSkin3gSmall;
	public GUISkin menuSkin4gSmall;
	public GUISkin menuSkinIpadSmall;
	
	public GUISkin menuSkin3gBig;
	public GUISkin menuSkin4gBig;
	public GUISkin menuSkinIpadBig;
	
	public GUISkin menuSkin3gHuge;
	public GUISkin menuSkin4gHuge;
	public GUISkin menuSkinIpadHuge;
	
	public GUISkin emptySkin;
	
	protected GUISkin selectedSkin;
	protected GUISkin selectedSkinSmall;
	protected GUISkin selectedSkinBig;
	protected GUISkin selectedSkinHuge;
	
	/// <summary>
	/// Subclasses that override Start must call this base Start, or the selected skins stay null.
	/// </summary>
	virtual protected void Start () {
		// Widths above 1023 take the iPad skins, 701 to 1023 the 4g skins, and 700 or less the 3g
		// skins; a 960-pixel screen gets menuSkin4g.
		if(Screen.width > 1023){
			
			selectedSkin= menuSkinIpad;
		
			selectedSkinBig = menuSkinIpadBig;
			selectedSkinSmall = menuSkinIpadSmall;
			selectedSkinHuge = menuSkinIpadHuge;
			
		} else if( Screen.width > 700){
			
			selectedSkin= menuSkin4g;
		
			selectedSkinBig = menuSkin4gBig;
			selectedSkinSmall = menuSkin4gSmall;
			selectedSkinHuge = menuSkin4gHuge;
		
			
		} else {
			
			selectedSkin= menuSkin3g;
		
			selectedSkinBig = menuSkin3gBig;
			selectedSkinSmall = menuSkin3gSmall;
			selectedSkinHuge = menuSkin3gHuge;
			
		}
	}
}
