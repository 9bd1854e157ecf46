/*
 * Holds twelve inspector-assigned textures: a main texture and a depth texture for each negative
 * and positive x, y and z direction.
 */
using UnityEngine;

public class TextureContainer : MonoBehaviour
{
	public Texture2D xNegMain;
	public Texture2D yNegMain;
	public Texture2D zNegMain;
	public Texture2D xPosMain;
	public Texture2D yPosMain;
	public Texture2D zPosMain;
	public Texture2D xNegDepth;
	public Texture2D yNegDepth;
	public Texture2D zNegDepth;
	public Texture2D xPosDepth;
	public Texture2D yPosDepth;
	public Texture2D zPosDepth;
}
