/*
 * Drives the photo-cubes scene with key, wheel, touch and click commands, and checks transforms,
 * renderers and components after stepped frames. The constructor resets the engine and starts the
 * scene before every test. The assembly attribute turns off xUnit's parallel runs for the whole
 * assembly, because Engine and Host are static and so shared by every test.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Commands;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Part 1, driven through the host's typed commands on the example's "photo-cubes" scene.
public class PhotoCubeTests {
	public PhotoCubeTests() {
		Engine.Reset();
		Host.Start("photo-cubes");
	}

	static GameObject Get(string path) { return Host.Find(path); }

	/// <summary>
	/// Only active objects whose names begin with "Teapot" are counted, so spawned clones are
	/// included and hidden ones are not.
	/// </summary>
	static GameObject[] Teapots() { return Engine.AllObjects().Where(o => o.name.StartsWith("Teapot") && o.activeInHierarchy).ToArray(); }

	[Fact]
	public void P1_WKeyGlidesToNextCubeAndSKeyBack() {
		Transform rig = Get("Rig").transform, cam = Get("Rig/Main Camera").transform;
		MotionBlur blur = cam.GetComponent<MotionBlur>();
		Renderer first = Get("Cube0/Faces").renderer, second = Get("Cube1/Faces").renderer;
		StrVFollowCam follow = rig.GetComponent<StrVFollowCam>();
		Engine.MousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0); // the mouse at the screen's centre
		// At the first cube S has nothing to go back to, so the rig stays at z 0 and the second
		// cube is not drawn.
		Run("key S", "frames 5");
		Assert.Equal(0f, rig.position.z);
		Assert.False(second.enabled);
		Assert.Equal(Direction.posX, follow.GetDesiredDirection());

		// After 16 frames the glide is midway. The rig is between the cubes, the camera turns
		// toward 90°, blur is on, and both cubes are drawn.
		Run("key W", "frames 16");
		Assert.InRange(rig.position.z, 0.3f, 0.8f);
		Assert.InRange(cam.localEulerAngles.y, 40f, 47f);
		Assert.True(blur.enabled && blur.blurAmount > 0);
		Assert.True(first.enabled && second.enabled);

		// After 34 frames in all, the glide has arrived. z is 10 to three decimals, blur is off,
		// and only the second cube is drawn.
		Run("frames 18");
		Assert.Equal(10f, rig.position.z, 3);
		Assert.InRange(cam.localEulerAngles.y, 85f, 90f);
		Assert.Equal(Direction.posZ, follow.GetDesiredDirection());
		Assert.False(blur.enabled);
		Assert.False(first.enabled);
		Assert.True(second.enabled);

		Run("key S", "frames 40");
		Assert.Equal(0f, rig.position.z, 3);
		Assert.True(first.enabled);
		Assert.False(second.enabled);

		// A W press during the second glide starts the turn on toward the third cube.
		Run("key W", "frames 40", "key W", "frames 2");
		Assert.InRange(cam.localEulerAngles.y, 89f, 100f); // from the second cube's 90 on, towards the third's 180
		Run("frames 40");
		Assert.InRange(cam.localEulerAngles.y, 175f, 180f);
	}

	[Fact]
	public void P2_WheelAndTwoFingersZoomAndTurn() {
		Camera cam = Camera.main;
		StrVMouseLock look = cam.GetComponent<StrVMouseLock>();
		look.showGUI = true; // its field-of-view readout
		look.skin = ScriptableObject.CreateInstance<GUISkin>();
		Run("touch 400 300", "wheel 0.5");
		Assert.Equal(45f, cam.fieldOfView, 2); // 60 - 0.5 / 30 * 512, held to maximumFov
		// A wheel step the other way also leaves 45.
		Run("wheel -5");
		Assert.Equal(45f, cam.fieldOfView, 2);
		// GUI.drawn holds the labels the readout drew in the last GUI pass.
		Assert.Equal(new[] { "vFOV = 0", "hFOV = 0", "FOV = 45", "Aspect ratio = 1.7777778" }, GUI.drawn.Select(d => d.Value));

		// Two fingers spreading from 200 to 300 px apart narrow the field of view.
		Run("touch 300 300 500 300", "touch 250 300 550 300");
		Assert.InRange(cam.fieldOfView, 10f, 44f);
		float yaw = cam.transform.eulerAngles.y;
		// Both fingers move 200 px right at the same spacing. This turns the yaw by more than 5°
		// the negative way.
		Run("touch 450 300 750 300");
		Assert.InRange(cam.fieldOfView, 10f, 45f);
		Assert.True(Mathf.DeltaAngle(yaw, cam.transform.eulerAngles.y) < -5f);
		Run("touch");
	}

	[Fact]
	public void P3_ClickOnAColourSpawnsOneTintedTeapot() {
		Camera cam = Camera.main;
		// Screen points of the green and the white stripe at depth 2, used as click targets.
		Vector3 green = cam.WorldToScreenPoint(new Vector3(-0.75f, 0, 2)), white = cam.WorldToScreenPoint(new Vector3(1.25f, 0, 2));
		Run("frames 2", "click " + (int)green.x + " " + (int)green.y);
		GameObject pot = Assert.Single(Teapots());
		// The teapot's texture carries the clicked stripe's colour, Scenes.Stripes[1].
		Assert.Equal(Scenes.Stripes[1].ToString(), ((Texture2D)pot.renderer.material.mainTexture).GetPixel(3, 3).ToString());
		Assert.True(pot.transform.position == cam.transform.position + new Vector3(0, 0, 5));

		// A click that hits no stripe removes the teapot, and clicking white spawns none.
		Run("click 0 0");
		Assert.Empty(Teapots());
		Run("click " + (int)white.x + " " + (int)white.y);
		Assert.Empty(Teapots());
	}

	/// <summary>
	/// The static flag records the quit message. The test clears it before use, since it outlives
	/// each test.
	/// </summary>
	class QuitProbe : MonoBehaviour {
		public static bool Told;
		void OnApplicationQuit() { Told = true; }
	}

	[Fact]
	public void P4_RotateSpinsAboutZAndEscapeQuits() {
		Transform spinner = Get("Spinner").transform;
		float z = spinner.eulerAngles.z;
		Run("frames 30");
		// Thirty frames turn the spinner 45° about z and leave x at 0.
		Assert.Equal(45f, Mathf.DeltaAngle(z, spinner.eulerAngles.z), 1);
		Assert.Equal(0f, spinner.eulerAngles.x);

		QuitProbe.Told = false;
		Get("Exit").AddComponent<QuitProbe>();
		Run("key Escape");
		Assert.True(QuitProbe.Told);
		Assert.True(Host.Ended);
	}
}
