/*
 * Tints this object's Image, Text and SpriteRenderer, whichever are present, with one GameConfig
 * colour; the colour is read once in Start, so later changes to GameConfig colours aren't picked
 * up.
 */
using UnityEngine;
using UnityEngine.UI;
public class ColorConfig : MonoBehaviour {
	/// <summary>
	/// Flags are checked in the order main, button, brighter, darker, and only the first true one
	/// applies; since isMain defaults to true, it must be cleared for the others to matter.
	/// </summary>
	public bool isMain=true;
	public bool isButton;
	public bool isBrighter;
	public bool isDarker;
	// Use this for initialization
	void Start () {
		if(isMain){
			if(GetComponent<Image>()!=null){
				GetComponent<Image>().color=GameConfig.mainColor;
			}
			if(GetComponent<Text>()!=null){
				GetComponent<Text>().color=GameConfig.mainColor;
			}
			if(GetComponent<SpriteRenderer>()!=null){
				GetComponent<SpriteRenderer>().color=GameConfig.mainColor;
			}
		}
		else if(isButton){
			// This branch sets only the SpriteRenderer and has no null check, so it expects one on
			// the object.
			GetComponent<SpriteRenderer>().color=GameConfig.buttonColor;
		}
		else if(isBrighter){
			if(GetComponent<Image>()!=null){
				GetComponent<Image>().color=GameConfig.brighterColor;
			}
			if(GetComponent<Text>()!=null){
				GetComponent<Text>().color=GameConfig.brighterColor;
			}
			if(GetComponent<SpriteRenderer>()!=null){
				GetComponent<SpriteRenderer>().color=GameConfig.brighterColor;
			}
		}
		else if(isDarker){
			if(GetComponent<Image>()!=null){
				GetComponent<Image>().color=GameConfig.darkerColor;
			}
			if(GetComponent<Text>()!=null){
				GetComponent<Text>().color=GameConfig.darkerColor;
			}
			if(GetComponent<SpriteRenderer>()!=null){
				GetComponent<SpriteRenderer>().color=GameConfig.darkerColor;
			}
		}
	}
}
