/*
 * Puts six face photos on a cube's renderer and fades them together. Start writes each texture
 * into a fixed slot of the renderer's shared materials, then unloads assets nothing references.
 * StrVFollowCam calls SetAlpha on the cube it leaves and the one it enters, so every cube needs
 * this component and at least six material slots.
 */
using UnityEngine;

[System.Serializable]
public partial class CamPosData : MonoBehaviour {
	public Material myMaterial;
	
	public Texture2D XPos;
	public Texture2D XNeg;
	public Texture2D YPos;
	public Texture2D YNeg;
	public Texture2D ZPos;
	public Texture2D ZNeg;
		
	private Material MatXPos;	
	private Material MatXNeg;	
	private Material MatYPos;	
	private Material MatYNeg;	
	private Material MatZPos;	
	private Material MatZNeg;	
	
	private Renderer MyMeshRenderer;
		
	public virtual void Start() {
		
		MatXPos = new Material(myMaterial);
		MatXNeg = new Material(myMaterial);
		MatYPos = new Material(myMaterial);
		MatYNeg = new Material(myMaterial);
		MatZPos = new Material(myMaterial);
		MatZNeg = new Material(myMaterial);
		
		MyMeshRenderer = (Renderer)GetComponent( typeof(Renderer) );
				
		MatXPos.SetTexture("_MainTex",XPos);
		
		// Slot i textures submesh i, so this order must match the cube mesh: 0 YNeg, 1 YPos, 2
		// ZNeg, 3 XPos, 4 ZPos, 5 XNeg.
		MyMeshRenderer.sharedMaterials[0].SetTexture("_MainTex",YNeg);
		MyMeshRenderer.sharedMaterials[1].SetTexture("_MainTex",YPos);//y pos
		MyMeshRenderer.sharedMaterials[2].SetTexture("_MainTex",ZNeg);//z neg
		MyMeshRenderer.sharedMaterials[3].SetTexture("_MainTex",XPos);//x pos
		MyMeshRenderer.sharedMaterials[4].SetTexture("_MainTex",ZPos);//z pos
		MyMeshRenderer.sharedMaterials[5].SetTexture("_MainTex",XNeg);//x neg
		
		Resources.UnloadUnusedAssets();
	}
	
	public virtual void SetAlpha(float alpha) {
		alpha = Mathf.Clamp(alpha,0,1);
		
		Color myColor = new Color(1.0f,1.0f,1.0f,alpha);

		// Returns quietly if called before Start has found the renderer.
		if(!MyMeshRenderer)
			return;
		
		MyMeshRenderer.materials[1].SetColor("_Color",myColor);
		MyMeshRenderer.materials[0].SetColor("_Color",myColor);
		MyMeshRenderer.materials[4].SetColor("_Color",myColor);
		MyMeshRenderer.materials[2].SetColor("_Color",myColor);
		MyMeshRenderer.materials[5].SetColor("_Color",myColor);
		MyMeshRenderer.materials[3].SetColor("_Color",myColor);
	}
	
    public virtual void Update() {
    }
	
	public virtual void Main() {}
}
