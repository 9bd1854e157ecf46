using UnityEngine;

// The first part's scene, built in code with only the components and fields its scripts use.
public static class Scenes {
	// The five colours TextureCopy looks up, then one it does not know; one picture stripe each.
	public static readonly Color[] Stripes = {
		new Color(.753f, 0f, 0f, 1f), new Color(0f, .502f, 0f, 1f), new Color(.247f, .502f, 0f, 1f),
		new Color(.506f, .502f, 0f, 1f), new Color(0f, 0f, .506f, 1f), Color.white };

	public static void Register() {
		GameObject teapot = Engine.NewPrefab("Teapot");
		teapot.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial();
		Engine.RegisterAsset("Teapot", teapot);
		Engine.RegisterScene("photo-cubes", PhotoCubes);
	}

	static Material NewMaterial() { return new Material(Shader.Find("Diffuse")); }

	static GameObject Make(string name, GameObject parent, Vector3 position) {
		GameObject o = new GameObject(name);
		if (parent != null)
			o.transform.parent = parent.transform;
		o.transform.position = position;
		return o;
	}

	// Three photo cubes 10 units apart along z; the rig starts in the first, the picture and spinner ahead of it.
	static void PhotoCubes() {
		GameObject world = Make("World", null, Vector3.zero);
		strNavInfo[] nav = new strNavInfo[3];
		for (int i = 0; i < 3; i++) {
			GameObject cube = Make("Cube" + i, world, new Vector3(0, 0, 10 * i));
			nav[i] = cube.AddComponent<strNavInfo>();
			nav[i].cameraAngle = 90 * i;
			GameObject faces = Make("Faces", cube, cube.transform.position);
			Material[] mats = new Material[6];
			for (int m = 0; m < 6; m++)
				mats[m] = NewMaterial();
			faces.AddComponent<MeshRenderer>().sharedMaterials = mats;
			faces.AddComponent<CamPosData>().myMaterial = mats[0];
		}
		for (int i = 0; i < 3; i++) {
			nav[i].goToPosZ = i < 2 ? nav[i + 1].gameObject : null;
			nav[i].goToNegZ = i > 0 ? nav[i - 1].gameObject : null;
		}

		GameObject rig = Make("Rig", null, Vector3.zero);
		GameObject cam = Make("Main Camera", rig, Vector3.zero);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<InputCheck>();
		cam.AddComponent<StrVMouseLock>();
		cam.AddComponent<MotionBlur>();
		StrVFollowCam follow = rig.AddComponent<StrVFollowCam>();
		follow.StartPoint = nav[0].gameObject;
		follow.World = world;

		// A picture 3 wide, 2 ahead of the first cube's centre: six vertical stripes of 0.5.
		GameObject picture = Make("Picture", null, new Vector3(0, 0, 2));
		picture.transform.localScale = new Vector3(3, 1, 0.01f);
		picture.AddComponent<BoxCollider>();
		Texture2D tex = new Texture2D(Stripes.Length, 1);
		for (int x = 0; x < Stripes.Length; x++)
			tex.SetPixel(x, 0, Stripes[x]);
		tex.Apply();
		Material pm = NewMaterial();
		pm.mainTexture = tex;
		picture.AddComponent<MeshRenderer>().sharedMaterial = pm;
		picture.AddComponent<TextureCopy>().teteraPrefab = (GameObject)Resources.Load("Teapot");

		GameObject spinner = Make("Spinner", null, new Vector3(0, -1, 3));
		spinner.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial();
		spinner.AddComponent<Rotate>().rotationSpeed = 45;

		Make("Exit", null, Vector3.zero).AddComponent<ExitToSO>();
	}
}
