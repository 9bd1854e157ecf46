/*
 * On click, logs whether the pixel under the last UI camera raycast hit has zero alpha.
 */
using UnityEngine;

public class Shooting : MonoBehaviour 
{
	void OnClick()
	{
		Debug.Log("Detected click in the inner cube");
		RaycastHit lastHit = UICamera.lastHit;
		Vector2 uv = lastHit.textureCoord;

		Texture2D myTex = gameObject.renderer.material.mainTexture as Texture2D;

		// A UV of 0.5 on a 256-pixel-wide texture maps to column 128.
		if (myTex.GetPixel((int)(uv.x * myTex.width), (int)(uv.y * myTex.height)).a == 0) 
		{
			Debug.Log("Alpha=0 in this point");
		} 
		else 
		{
			Debug.Log("Alpha>0 in this point");
		}
	}
}
