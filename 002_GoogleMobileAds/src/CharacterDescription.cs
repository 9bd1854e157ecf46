/*
 * Holds editor-set profile data for one character: names, origin, biography text, images and the
 * integers s, a and v, all starting at zero.
 */
using UnityEngine;

public class CharacterDescription : MonoBehaviour {
	public int id;
	public string shortName;
	public string fullName;
	public string nationality;
	public string dateOfBirth;
	public string placeOfBirth;
	public TextAsset biography;
	public Texture fullImage;
	public string faceSpriteName;
	public int s = 0;
	public int a = 0;
	public int v = 0;
}
