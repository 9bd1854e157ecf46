/*
 * Lets a click on this object's texture spawn one prefab tinted with the clicked colour. The first
 * click samples the texture under the cursor; if that colour is one of the five in the lookup
 * table, it spawns the prefab five units along world z from the camera. The next click anywhere
 * destroys it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class TextureCopy : MonoBehaviour {

	private Camera myCam;
	
	private Texture2D myTexture;
	private Texture2D newTexture;
	
	private Ray ray;
	private RaycastHit hit;
	
	private Vector3 texturePoint;
	private Color color;
	
	public virtual void Start () {
		myCam = Camera.main;
		
		myTexture = (Texture2D) renderer.material.mainTexture;
		InitHashTable();
	}
	

	private Hashtable lookupTable;
	
	public GameObject teteraPrefab;
	private GameObject teteraActiva;
	
	// Update is called once per frame
	public virtual void Update () {
		if(Input.GetMouseButtonDown(0)){
			if(!teteraActiva){
				ray = myCam.ScreenPointToRay(Input.mousePosition);
				if(collider.Raycast(ray,out hit, Mathf.Infinity)){
					texturePoint = hit.textureCoord;
					// UV times size maps the hit to a pixel; GetPixel requires the texture to be
					// readable.
					color = myTexture.GetPixel((int)(texturePoint.x * myTexture.width),(int)(texturePoint.y * myTexture.height));
					// Keys are colour strings, so a pixel matches only when its printed components
					// equal an entry's.
					if(lookupTable.ContainsKey(color.ToString())){
						teteraActiva = (GameObject) Instantiate(teteraPrefab, myCam.transform.position + new Vector3(0, 0, 5), Quaternion.identity);
						teteraActiva.transform.Rotate(-90, 0, 0);
						teteraActiva.transform.localScale = new Vector3(10, 10, 10);
						
						// A 16 by 16 texture filled with the one colour; Apply uploads the pixels
						// before the material uses them.
						newTexture = new Texture2D(16, 16);
						for(int x = 0; x < 16; x++){
							for(int y = 0; y < 16; y++)
								newTexture.SetPixel(x, y, color);
						}
						newTexture.Apply();
						teteraActiva.renderer.material.mainTexture = newTexture;
					}
					   
				}
			}
			else if(teteraActiva){
				Destroy(teteraActiva.renderer.material);
				Destroy(newTexture);
				Destroy(teteraActiva);
			}
		}
	}
	
	public virtual void InitHashTable(){
		lookupTable = new Hashtable();
		lookupTable.Add(new Color(.753f,0f,0f,1f).ToString(),"red");
		lookupTable.Add(new Color(0f,.502f,0f,1f).ToString(),"green"); //008000FF
		lookupTable.Add(new Color(0.247f,0.502f,0f,1f).ToString(),"light green"); //3F8000FF
		lookupTable.Add(new Color(0.506f,0.502f,0f,1f).ToString(),"yellow"); //818000FF
		lookupTable.Add(new Color(0f,0f,0.506f,1f).ToString(),"blue");
	}
	
	public virtual void Main() {}
}
