// The first navigation system's screens, built in code with blank art: "navigation" (NavigationController with its window prefabs,
// the carousels, the NGUI windows, the leaderboard, the contextual menu) and "nav-gameover" (UIGameOverWindow).
using System;
using UnityEngine;

/// <summary>
/// Only forwards to GameScenes.RegisterNav.
/// </summary>
public static class NavScenes {
	public static void Register() { GameScenes.RegisterNav(); }
}

// Takes what ContextualMenu and CloudStoreButton1 send their right panel (no script of the program receives it).
public class NavRightPanel : MonoBehaviour {
	/// <summary>
	/// Stays -1 until a LoadLevel message arrives.
	/// </summary>
	public int level = -1;
	/// <summary>
	/// Private, so it is reached by name through Unity's messaging, which can call private methods.
	/// It keeps the last level number and logs it.
	/// </summary>
	void LoadLevel(int l) { level = l; Debug.Log(name + " shows level " + l); }
}

public static partial class GameScenes {
	/// <summary>
	/// Both are set by RegisterNav. navPrefab is what Navigation instantiates, and navBox is the
	/// one message box shared by several windows and by GUIController.
	/// </summary>
	static GameObject navPrefab, navBox;

	/// <summary>
	/// Builds every window prefab and wires it into a new NavigationController. The camera and HUD
	/// prefabs are copied from the PrefabDictionary's controller. navBox is built before the
	/// windows that reference it, and the scenes are registered last, once navPrefab exists.
	/// </summary>
	internal static void RegisterNav() {
		NavigationController game = Controllers().GetPrefabByName("NavigationController").GetComponent<NavigationController>();
		NavigationController nav = Prefab("NavigationController").AddComponent<NavigationController>();
		nav.mainMenuSceneIndex = Application.levelCount; // this scene's index: OnLevelWasLoaded adds the camera and "UI Root"
		nav.menuCameraPrefab = game.menuCameraPrefab;
		nav.gameCameraPrefab = game.gameCameraPrefab;
		nav.hudPrefab = game.hudPrefab;
		nav.messageBoxPrefab = navBox = NavMessageBox();
		nav.menuBarPrefab = NavMenuBar(NavWin("MainMenu", "MAIN MENU"));
		nav.optionsPrefab = NavWin("Options", "OPTIONS");
		nav.help1Prefab = NavWin("Help1", "HELP 1");
		// The Next button stores only the name "Help2". That window is created on the following
		// line.
		NavOpen("Next", nav.help1Prefab.transform, "Help2");
		nav.help2Prefab = NavWin("Help2", "HELP 2");
		nav.creditsPrefab = CreditsPanel(NavWin("Credits", "CREDITS")); // example/GameMenu.cs
		nav.userInfoPrefab = NavWin("UserInfo", "USER");
		nav.socialSharePrefab = NavWin("SocialShare", "SHARE");
		nav.createAccountPrefab = NavWin("CreateAccount", "CREATE ACCOUNT");
		nav.loadingPrefab = NavWin("Loading", "LOADING");
		nav.ampDossierPrefab = NavWin("AmpDossier", "AMP");
		nav.stonewallDossierPrefab = NavWin("StonewallDossier", "STONEWALL");
		nav.shadeDossierPrefab = NavWin("ShadeDossier", "SHADE");
		nav.massDossierPrefab = NavWin("MassDossier", "MASS");
		nav.exitConfirmationDialogPrefab = NavDialog("ExitConfirmation", "EXIT", "Do you want to exit?");
		UISprite back = Prefab("Back").AddComponent<UISprite>();
		back.gameObject.layer = ui;
		back.spriteName = "button_back";
		// A 160 by 40 collider, in UI units, makes the back sprite clickable.
		back.gameObject.AddComponent<BoxCollider>().size = new Vector3(160, 40, 1);
		back.gameObject.AddComponent<BackButtonBehavior>();
		nav.backButtonPrefab = back.gameObject;

		// Each character item also gets a DragPanelClickBehavior tied to the carousel's panel.
		nav.characterSelectionPrefab = NavCarousel("CharacterSelection", "CHARACTERS", new[] { "Amp", "StoneWall", "Shade", "Mass" }, (item, panel) =>
			item.AddComponent<DragPanelClickBehavior>().panel = panel);
		// Sized to NavSceneNames, so slot k matches scene name k.
		SceneDefinition[] defs = new SceneDefinition[NavSceneNames.Length];
		GameObject scenes = nav.sceneSelectionPrefab = NavCarousel("SceneSelection", "SCENES", NavSceneNames, (item, panel) => {
			// The slot is found through the item's name, which relies on each item being named
			// exactly as in NavSceneNames. A name not in the list gives index -1, which throws.
			SceneDefinition d = defs[Array.IndexOf(NavSceneNames, item.name)] = item.AddComponent<SceneDefinition>();
			d.sceneName = d.sceneToLoadByName = item.name;
		});
		// The definitions are handed over only after NavCarousel has filled every slot.
		scenes.AddComponent<AvailableScenesSingleton>().sceneDefinitions = defs;
		GameObject play = Button("Play", scenes.transform, null, null, "Play");
		play.transform.localPosition = new Vector3(0, -200, 0);
		// NavCarousel names the panel "Panel". StartPlaying reads the selected scene from that
		// panel's DraggablePanelSelection.
		play.AddComponent<StartPlaying>().draggablePanelSelection = scenes.transform.Find("Panel").GetComponent<DraggablePanelSelection>();

		// The cancel dialog is built first so that NavLogin can attach it to the login window.
		nav.loginPrefab = NavLogin(NavDialog("CancelLogin", "LOG IN", "Cancel the log in?"));
		UIForgotPasswordWindow forgot = NavWin("ForgotPassword", "FORGOT PASSWORD", typeof(UIForgotPasswordWindow)).GetComponent<UIForgotPasswordWindow>();
		forgot.userInputLabel = NavInput(forgot.transform, "User");
		forgot.messageBoxPrefab = navBox;
		// Submit sends "OnSubmit" to the window itself. The same wiring is repeated for the
		// password and mail windows.
		Button("Submit", forgot.transform, forgot.gameObject, "OnSubmit", "Submit");
		nav.forgotPasswordPrefab = forgot.gameObject;
		nav.modifyAccountPrefab = NavWin("ModifyAccount", "MODIFY ACCOUNT");
		// Next opens step 2 by name, and step 2 is created on the next line.
		NavOpen("Next", nav.modifyAccountPrefab.transform, "ModifyAccountStep2");
		nav.modifyAccountStep2Prefab = NavWin("ModifyAccountStep2", "MODIFY ACCOUNT", typeof(UIModifyAccountStep2Window));
		// Both buttons send their own name as the message to the step-2 window.
		Button("ChangePassword", nav.modifyAccountStep2Prefab.transform, nav.modifyAccountStep2Prefab, "ChangePassword", "ChangePassword");
		Button("ChangeMail", nav.modifyAccountStep2Prefab.transform, nav.modifyAccountStep2Prefab, "ChangeMail", "ChangeMail");
		UIModifyAccountPasswordWindow pass = NavWin("ModifyAccountPassword", "NEW PASSWORD", typeof(UIModifyAccountPasswordWindow)).GetComponent<UIModifyAccountPasswordWindow>();
		pass.tokenInput = NavInput(pass.transform, "Token");
		pass.passwordInput = NavInput(pass.transform, "Password");
		pass.password2Input = NavInput(pass.transform, "Password2");
		pass.messageBoxPrefab = navBox;
		Button("Submit", pass.transform, pass.gameObject, "OnSubmit", "Submit");
		nav.modifyAccountPasswordPrefab = pass.gameObject;
		UIModifyAccountMailWindow mail = NavWin("ModifyAccountMail", "NEW E-MAIL", typeof(UIModifyAccountMailWindow)).GetComponent<UIModifyAccountMailWindow>();
		mail.tokenLabel = NavInput(mail.transform, "Token");
		mail.emailLabel = NavInput(mail.transform, "Mail");
		mail.messageBoxPrefab = navBox;
		Button("Submit", mail.transform, mail.gameObject, "OnSubmit", "Submit");
		nav.modifyAccountMailPrefab = mail.gameObject;
		// The UI Root that NavigationController adds, which holds the menu bar, leaderboard and
		// contextual menu.
		nav.menuPrefab = NavRoot();
		navPrefab = nav.gameObject;
		// Registered last, so that navPrefab and navBox are set before either scene can load.
		Engine.RegisterScene("navigation", Navigation);
		Engine.RegisterScene("nav-gameover", NavGameOver);
	}

	static PrefabDictionary Controllers() { return (PrefabDictionary)Resources.Load("PrefabDictionaries/PrefabDictionary"); }

	// The scenes the scene carousel offers: this menu again and the first level.
	public static string[] NavSceneNames = { "navigation", "Reboot" };

	/// <summary>
	/// mainCamera is passed to UICam. Both URL prefs get the same address.
	/// </summary>
	static void NavCommon(bool mainCamera) {
		// What the splash's SceneController sets (the WWW stand-in sends it to SERVER_URL).
		PlayerPrefs.SetString("accountsURL", "https://stats-prod.example/rpc");
		PlayerPrefs.SetString("statsURL", "https://stats-prod.example/rpc");
		UICam("UICamera", mainCamera);
		GUIController gui = Obj("GUIController", null).AddComponent<GUIController>();
		gui.messageBoxPrefab = navBox;
		// Only loadingPrefab is borrowed from the PrefabDictionary's GUIController. The message
		// box is the shared navBox.
		gui.loadingPrefab = Controllers().GetPrefabByName("GUIController").GetComponent<GUIController>().loadingPrefab;
	}

	static void Navigation() {
		NavCommon(false); // NavigationController adds the main camera
		if (UnityEngine.Object.FindObjectOfType(typeof(NavigationController)) == null) // one is kept from load to load
			UnityEngine.Object.Instantiate(navPrefab).name = "NavigationController";
	}

	static void NavGameOver() {
		NavCommon(true);
		// "UI Root" differs from "GameOver", so NavWindow builds a child window named GameOver
		// under the root.
		UIGameOverWindow w = NavWindow(UIRootObj("UI Root"), "GameOver", "GAME OVER", typeof(UIGameOverWindow)).GetComponent<UIGameOverWindow>();
		// NavPath creates any missing part of this path, so the labels below land in the hierarchy
		// the window reads.
		Transform table = NavPath(w.transform, "Body/Contents/Table/3LeaderboardPanel/Table");
		table.gameObject.AddComponent<UITable>();
		table.gameObject.AddComponent<CenterTableOrGrid>().enabled = false;
		// Eleven rows, "00" and "0" to "9", each get rank, user and score labels. For example,
		// "00LeaderboardRow/1Rank".
		foreach (string row in new[] { "00", "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" })
			foreach (string c in new[] { "1Rank", "2User", "3Score" })
				Label(c, NavPath(table, row + "LeaderboardRow"), "");
		// Each button sends its own name as the message to the window.
		foreach (string b in new[] { "MainMenu", "Retry", "ShareFacebook", "ShareTwitter", "ShareGoogle" })
			Button(b, w.transform, w.gameObject, b, b);
	}

	// A window: a background sprite and a title label (a UIWindow's own fields when the script given is one).
	static GameObject NavWindow(GameObject o, string name, string title, Type script = null) {
		// If o already has the window's name, as NavWin's prefab does, o is decorated itself.
		// Otherwise a child with that name is made under o.
		if (o.name != name)
			o = Obj(name, o.transform);
		o.layer = ui;
		UISprite bg = o.AddComponent<UISprite>();
		// For example, "MainMenu" gives the sprite name "mainmenu_window".
		bg.spriteName = name.ToLowerInvariant() + "_window";
		bg.width = 600;
		bg.height = 400;
		UILabel t = Label("Title", o.transform, title);
		// If the script is not a UIWindow, the component is still added, but the title and
		// background are not linked.
		UIWindow w = script != null ? o.AddComponent(script) as UIWindow : null;
		if (w != null) {
			w.titleText = t;
			w.background = bg;
		}
		return o;
	}

	/// <summary>
	/// The prefab is named after the window, so NavWindow decorates it directly.
	/// </summary>
	static GameObject NavWin(string name, string title, Type script = null) { return NavWindow(Prefab(name), name, title, script); }

	/// <summary>
	/// Each segment is reused through Find when it exists and created otherwise. Repeated calls on
	/// the same path therefore share the same objects. For example, "Body/Buttons/Panel" on a bare
	/// window creates three nested children.
	/// </summary>
	static Transform NavPath(Transform t, string path) {
		foreach (string n in path.Split('/'))
			t = t.Find(n) ?? Obj(n, t).transform;
		return t;
	}

	// An input whose label sits at Panel/Label, where the windows read it.
	static UILabel NavInput(Transform parent, string path) {
		Transform t = NavPath(parent, path);
		t.gameObject.AddComponent<BoxCollider>().size = new Vector3(300, 40, 1);
		UIInput i = t.gameObject.AddComponent<UIInput>();
		// The label goes to path/Panel/Label and is returned, so the windows' input fields point
		// at it.
		return i.label = Label("Label", NavPath(t, "Panel"), "");
	}

	static GameObject NavOpen(string name, Transform parent, string level) {
		GameObject b = Button(name, parent, null, null, name);
		// The button has no message target. ButtonOpenWindow holds only the name of the window to
		// open.
		b.AddComponent<ButtonOpenWindow>().targetLevel = level;
		return b;
	}

	static GameObject NavMenuBar(GameObject bar) {
		// Each pair is a button name and the window name it opens. For example, "Play" opens
		// "SceneSelection".
		foreach (string[] b in new[] { new[] { "Characters", "CharacterSelection" }, new[] { "Play", "SceneSelection" }, new[] { "Options", "Options" },
			new[] { "Help", "Help1" }, new[] { "Credits", "Credits" }, new[] { "Login", "Login" }, new[] { "Account", "ModifyAccount" },
			new[] { "User", "UserInfo" }, new[] { "Share", "SocialShare" } })
			NavOpen(b[0], bar.transform, b[1]);
		Button("Web", bar.transform, null, null, "Web").AddComponent<ButtonOpenURL>().url = "http://www.game-site.example";
		return bar;
	}

	static GameObject NavMessageBox() {
		GameObject w = NavWin("MessageBox", "", typeof(UIMessageBoxWindow));
		Label("Text", NavPath(w.transform, "Body/Anchor/Offset"), "");
		// The OK button sends "OK" to the message box window.
		Button("Button", NavPath(w.transform, "Body/Buttons/Panel"), w, "OK", "OK");
		return w;
	}

	static GameObject NavDialog(string name, string title, string text) {
		GameObject w = NavWin(name, title, typeof(UIDialogWindow));
		UIDialogWindow d = w.GetComponent<UIDialogWindow>();
		d.windowText = Label("Text", w.transform, text);
		// The dialog keeps the labels inside its Yes and No buttons, so it can change their text.
		d.trueButtonText = Button("True", w.transform, w, "True", "Yes").GetComponentInChildren<UILabel>();
		d.falseButtonText = Button("False", w.transform, w, "False", "No").GetComponentInChildren<UILabel>();
		// OK is a plain label, not a button.
		d.okButtonText = Label("OK", w.transform, "OK");
		return w;
	}

	// A carousel window: Panel (DraggablePanelSelection) / Grid / one dragable item per name.
	static GameObject NavCarousel(string name, string title, string[] items, Action<GameObject, UIPanel> setup) {
		GameObject w = NavWin(name, title);
		UIPanel panel = Obj("Panel", w.transform, typeof(UIPanel)).GetComponent<UIPanel>();
		UIGrid grid = Obj("Grid", panel.transform).AddComponent<UIGrid>();
		// Cells are 300 wide while items are 240, which leaves 60 between items.
		grid.cellWidth = 300;
		panel.gameObject.AddComponent<DraggablePanelSelection>().grid = grid;
		foreach (string n in items) {
			GameObject item = Sprite(n, grid.transform, n.ToLowerInvariant(), 240, 240).gameObject;
			item.AddComponent<BoxCollider>().size = new Vector3(240, 240, 1);
			item.AddComponent<DragPanelBehavior>().panel = panel;
			// setup runs after the item's collider and drag behavior are added.
			setup(item, panel);
		}
		return w;
	}

	static GameObject NavLogin(GameObject cancelDialog) {
		GameObject w = NavWin("Login", "LOG IN", typeof(UILoginWindow));
		w.GetComponent<UILoginWindow>().confirmCancelLoginPrefab = cancelDialog;
		NavInput(w.transform, "Body/Contents/1Table/2NameInput/Input");
		NavInput(w.transform, "Body/Contents/1Table/4PassInput/Input");
		// The button gets an empty label, and its text and message are then set through the
		// behavior.
		LoginButtonBehavior login = Button("LoginButton", w.transform, null, null, "").AddComponent<LoginButtonBehavior>();
		login.targetObject = w;
		login.SetText("LOG IN");
		login.SetMessage("Login");
		CreateAccountButtonBehavior create = Button("CreateAccountButton", w.transform, null, null, "").AddComponent<CreateAccountButtonBehavior>();
		create.targetObject = w;
		create.SetText("CREATE ACCOUNT");
		create.SetMessage("CreateAccount");
		Button("Forgot", w.transform, w, "RecoverData", "Forgot password");
		Button("Cancel", w.transform, w, "Cancel", "Cancel");
		return w;
	}

	// The "UI Root" NavigationController adds: the window and button parents (starting on the main menu), the leaderboard,
	// the contextual menu and its right panel of CloudStore buttons.
	static GameObject NavRoot() {
		// Children added here become part of the menu prefab.
		GameObject root = UIRootPrefab();
		// "Windows" is not named "MainMenu", so NavWindow makes a MainMenu child under it and the
		// menu bar buttons go on that child.
		NavMenuBar(NavWindow(Obj("Windows", root.transform), "MainMenu", "MAIN MENU"));
		Transform buttons = Obj("Buttons", root.transform).transform;
		GameObject back = Button("Back", buttons, null, null, "Back");
		back.AddComponent<BackButtonBehavior>();

		// NavWindow makes a child named Leaderboard unless the root itself bears that name.
		UILeaderboardWindow lb = NavWindow(root, "Leaderboard", "LEADERBOARD", typeof(UILeaderboardWindow)).GetComponent<UILeaderboardWindow>();
		Transform table = Obj("Table", NavPath(lb.transform, "Body/Contents/Anchor/Offset/DraggablePanel"), typeof(UITable)).transform;
		// The UIPanel goes on DraggablePanel, the table's parent.
		table.parent.gameObject.AddComponent<UIPanel>();
		table.gameObject.AddComponent<CenterTableOrGrid>().enabled = false;
		foreach (string b in new[] { "ChooseLeaderboard", "NextPage", "PreviousPage", "SearchUser" })
			Button(b, lb.transform, lb.gameObject, b, b);
		// A single row prefab is shared by the leaderboard. Its three columns get labels at
		// column/AnchorLabel/Panel/Label.
		GameObject row = Prefab("LeaderboardRow", typeof(UILeaderboardRow));
		row.layer = ui;
		foreach (string c in new[] { "1AnchorRank", "2AnchorUser", "3AnchorScore" })
			Label("Label", NavPath(row.transform, c + "/AnchorLabel/Panel"), "");
		lb.leaderboardRowPrefab = row;
		lb.chooseLeaderboardPrefab = NavWin("ChooseLeaderboard", "CHOOSE", typeof(UIChooseLeaderboardWindow));
		// Each leaderboard choice sends its own name to the choose window.
		foreach (string b in new[] { "TheBelts", "TheCrane", "TheEntrance" })
			Button(b, lb.chooseLeaderboardPrefab.transform, lb.chooseLeaderboardPrefab, b, b);
		UISearchLeaderboardWindow search = NavWin("SearchUser", "SEARCH", typeof(UISearchLeaderboardWindow)).GetComponent<UISearchLeaderboardWindow>();
		search.userInput = Input("User", search.transform);
		Button("Search", search.transform, search.gameObject, "Search", "Search");
		Button("Cancel", search.transform, search.gameObject, "Cancel", "Cancel");
		lb.searchUserPrefab = search.gameObject;

		GameObject right = Obj("RightPanel", root.transform, typeof(NavRightPanel));
		Transform items = NavPath(right.transform, "Anchor/Table");
		// Three store buttons, with targetLevel 1 to 3 and matching titles and sprite names.
		for (int i = 1; i <= 3; i++) {
			GameObject b = Button("Item" + i, items, null, "DoAction");
			Label("LabelTitle", b.transform, "");
			Label("LabelSubtitle", b.transform, "");
			Sprite("SpriteImage", b.transform, "none");
			CloudStoreButton1 c = b.AddComponent<CloudStoreButton1>();
			c.targetLevel = i;
			c.title = "Item " + i;
			c.subTitle = "Level " + i;
			c.imageSpriteName = "item" + i;
		}
		GameObject menu = Obj("ContextualMenu", root.transform, typeof(UIPanel), typeof(EffectiveArea), typeof(ContextualMenu));
		Label("1LabelTitle", NavPath(menu.transform, "TextAnchor/Table"), "Store");
		Label("2LabelSubtitle", NavPath(menu.transform, "TextAnchor/Table"), "Levels");
		// The contextual menu is pointed at the right panel built above.
		menu.GetComponent<ContextualMenu>().rightPanel = right;
		foreach (string t in new[] { "Home", "Back" }) {
			// Home and Back send "GoHome" and "GoBack" to the menu.
			GameObject b = Button(t, menu.transform, menu, "Go" + t, t);
			b.AddComponent<NavigationButton>();
		}
		// Moved once built (a child keeps its world position when parented): apart from the windows in the middle.
		buttons.localPosition = new Vector3(-500, 300, 0);
		// The leaderboard, right panel and contextual menu are moved 1000 or more units away so
		// they do not overlap the windows.
		lb.transform.localPosition = new Vector3(2000, 0, 0);
		right.transform.localPosition = new Vector3(2000, -1000, 0);
		menu.transform.localPosition = new Vector3(0, 1000, 0);
		return root;
	}
}
