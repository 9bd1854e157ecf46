// The menu prefab "UI Root": MenuController with every window and widget its fields name, each window with its appear component.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class GameScenes {
	/// <summary>
	/// MenuPrefab sets this at its top. Window, Win and AppearButton read it and wire every new
	/// window to it, so they depend on MenuPrefab having set it first.
	/// </summary>
	static MenuController mc; // the menu being built

	// An inactive window: a sprite and its appear component (alpha, or position from a PositionAppear.AppearDirection).
	static GameObject Window(string name, Transform parent, int direction = -1) {
		// The sprite name comes from the window name, so Exit confirmation uses exit
		// confirmation_window, at 400 by 300. The object starts inactive.
		UISprite s = Sprite(name, parent, name.ToLowerInvariant() + "_window", 400, 300);
		GameObject o = s.gameObject;
		o.SetActive(false);
		AbstractAppear ap;
		// A negative direction, the default -1, picks a fade. Zero or more is cast to
		// PositionAppear.AppearDirection, so MenuPrefab's bottom 1, left 2 and right 3 pick a
		// slide.
		if (direction < 0) {
			TweenAlpha tween = o.AddComponent<TweenAlpha>();
			tween.duration = 0.3f;
			// Both kinds of tween last 0.3 s and are added disabled, so they do not run until
			// enabled.
			tween.enabled = false;
			AlphaAppear a = o.AddComponent<AlphaAppear>();
			a.menuController = mc;
			ap = a;
		} else {
			TweenPosition tween = o.AddComponent<TweenPosition>();
			tween.duration = 0.3f;
			tween.enabled = false;
			PositionAppear p = o.AddComponent<PositionAppear>();
			p.menuController = mc;
			p.appearDirection = (PositionAppear.AppearDirection)direction;
			ap = p;
		}
		// An empty array, not null, of appears to run alongside this one.
		ap.synchronized = new AbstractAppear[0];
		return o;
	}

	// A window with its own component T (its menuController set where it has one).
	static T Win<T>(string name, Transform parent, int direction = -1) where T : Component {
		// GetField finds only a public field named menuController. Types without one are left
		// alone, so one helper serves windows with and without it.
		T c = Window(name, parent, direction).AddComponent<T>();
		FieldInfo f = typeof(T).GetField("menuController");
		if (f != null)
			f.SetValue(c, mc);
		return c;
	}

	// A dialog: its message and Yes/No buttons calling OnYes/OnNo on its own component.
	static T Dialog<T>(string name, Transform parent, string text) where T : Component {
		T c = Win<T>(name, parent);
		Label("Message", c.transform, text);
		// Both buttons send to the dialog's own object, so OnYes and OnNo are looked for there.
		Button("Yes", c.transform, c.gameObject, "OnYes", "Yes");
		Button("No", c.transform, c.gameObject, "OnNo", "No");
		return c;
	}

	// A user window: side buttons (one per handler, e.g. "OnLogin") and an error label.
	static T UserWin<T>(string name, Transform parent, params string[] handlers) where T : BasicUserWindow {
		T w = Win<T>(name, parent);
		w.sideButtons = Obj("Side buttons", w.transform).AddComponent<UITable>();
		// Each handler gives a button named and labelled without its first two characters:
		// OnForgotPassword makes a ForgotPassword button that calls OnForgotPassword. Handlers are
		// expected to start with a two-letter prefix.
		foreach (string h in handlers)
			Button(h.Substring(2), w.sideButtons.transform, w.gameObject, h, h.Substring(2));
		w.errorLabel = Label("Error", w.transform, "");
		return w;
	}

	// A button that slides in and out (back, select, play).
	static AbstractAppear AppearButton(string name, Transform parent, int direction, string fn) {
		// Starts from Window for the inactive sprite and its slide, then shrinks it to a 160 by 40
		// button with a matching collider. Back gets sprite button_back and label BACK, and sends
		// fn to the menu root.
		GameObject o = Window(name, parent, direction);
		UISprite s = o.GetComponent<UISprite>();
		s.spriteName = "button_" + name.ToLowerInvariant();
		s.width = 160;
		s.height = 40;
		o.AddComponent<BoxCollider>().size = new Vector3(160, 40, 1);
		UIButtonMessage m = o.AddComponent<UIButtonMessage>();
		m.target = mc.gameObject;
		m.functionName = fn;
		Label("Label", o.transform, name.ToUpperInvariant());
		return o.GetComponent<AbstractAppear>();
	}

	// A title and five indicator sprites (the code reads children 1..5).
	static Transform Indicators(string name, Transform parent, string sprite) {
		Transform t = Obj(name, parent).transform;
		// Title is added first, so it takes child index 0 and the five sprites take 1 to 5. Adding
		// anything before them would shift that order.
		Label("Title", t, name);
		for (int i = 1; i <= 5; i++)
			Sprite("Indicator" + i, t, sprite, 16, 16);
		return t;
	}

	static UIScrollView ScrollView(Transform parent) {
		GameObject o = Obj("Scroll View", parent);
		UIPanel panel = o.AddComponent<UIPanel>();
		// A soft clip of 400 by 240 around the view's centre, scrolled only vertically.
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.baseClipRegion = new Vector4(0, 0, 400, 240);
		UIScrollView view = o.AddComponent<UIScrollView>();
		view.movement = UIScrollView.Movement.Vertical;
		return view;
	}

	static GameObject MenuPrefab() {
		GameObject root = UIRootPrefab();
		// mc is set before any other part, since every helper below reads it.
		mc = root.AddComponent<MenuController>();
		Transform r = root.transform;
		const int bottom = 1, left = 2, right = 3; // PositionAppear.AppearDirection

		// The main level: button bar, corner buttons, logo.
		GameObject bar = Obj("Button bar", r);
		ButtonBar bb = bar.AddComponent<ButtonBar>();
		bb.table = Obj("Table", bar.transform).AddComponent<UITable>();
		// Centres the bar's table horizontally, once, and starts disabled.
		CenterTableOrGrid center = bb.table.gameObject.AddComponent<CenterTableOrGrid>();
		center.style = CenterTableOrGrid.Style.horizontal;
		center.runOnlyOnce = true;
		center.enabled = false;
		List<UILabel> labels = new List<UILabel>();
		foreach (string b in new[] { "Game", "Leaderboards", "Help", "About" })
			labels.Add(Button(b, bb.table.transform, root, "On" + b, b.ToUpperInvariant()).GetComponentInChildren<UILabel>());
		foreach (UILabel l in labels)
			l.gameObject.AddComponent<UILocalize>(); // key: the English text
		// The English and Spanish tables map the same upper-case keys the bar's labels carry: GAME
		// stays GAME in English and becomes JUEGO in Spanish.
		Engine.RegisterAsset("Localization/English", Text("English", "GAME = GAME\nLEADERBOARDS = LEADERBOARDS\nHELP = HELP\nABOUT = ABOUT"));
		Engine.RegisterAsset("Localization/Spanish", Text("Spanish", "GAME = JUEGO\nLEADERBOARDS = CLASIFICACIONES\nHELP = AYUDA\nABOUT = CRÉDITOS"));
		bb.labels = labels.ToArray();
		// Outbreak has no label text, and its sprite is replaced right away with scourge_outbreak.
		bb.outbreakSprite = Button("Outbreak", bar.transform, root, "OnScourgeOutbreak").GetComponent<UISprite>();
		bb.outbreakSprite.spriteName = "scourge_outbreak";
		mc.buttonBar = bar;
		// The corner buttons all send to the menu root: USER and SETUP at the top, SHARE and EXIT
		// at the bottom.
		mc.topButtons = new[] { Button("User", r, root, "OnUser", "USER"), Button("Setup", r, root, "OnSetup", "SETUP") };
		mc.bottomButtons = new[] { Button("Social", r, root, "OnSocial", "SHARE"), Button("Exit", r, root, "OnExit", "EXIT") };
		UISprite logo = Sprite("Logo", r, "logo", 512, 160);
		// The collider matches the 512 by 160 logo so taps on it register.
		logo.gameObject.AddComponent<BoxCollider>().size = new Vector3(512, 160, 1);
		UIButtonMessage title = logo.gameObject.AddComponent<UIButtonMessage>(); // five taps open the cheat window
		title.target = root;
		title.functionName = "OnTitle";
		logo.gameObject.AddComponent<Logo>();
		mc.logo = logo.gameObject;

		// Dialogs.
		mc.exitConfirmationWindow = Dialog<ExitConfirmationDialog>("Exit confirmation", r, "Do you want to quit?").GetComponent<AbstractAppear>();
		mc.socialConfirmationWindow = Dialog<SocialConfirmationDialog>("Social confirmation", r, "Publish on your wall?").GetComponent<AbstractAppear>();
		mc.firstLoginAdviceWindow = Dialog<FirstLoginAdviceWindow>("First login advice", r, "Log in to keep your scores on the leaderboards. Log in now?").GetComponent<AbstractAppear>();
		// Publish confirmation is a plain window holding only its message, with no buttons.
		GameObject published = Window("Publish confirmation", r);
		Label("Message", published.transform, "Published!");
		mc.publishConfirmationWindow = published.GetComponent<AbstractAppear>();

		// Character selection.
		GameObject select = Window("Character selection", r, bottom);
		// Previous and Next send to the menu root.
		GameObject prev = Button("Previous", select.transform, root, "OnPreviousItem");
		GameObject next = Button("Next", select.transform, root, "OnNextItem");
		mc.characterSelectionButtons = new[] { prev, next };
		// The face starts on face_amp, the same sprite name the first data row derives below.
		mc.characterFaceSprite = Sprite("Character face", Obj("Face", select.transform).transform, "face_amp", 128, 128);
		mc.characterSelectionMenu = select.GetComponent<AbstractAppear>();
		GameObject info = Window("Character information", r, left);
		mc.characterNameLabel = Label("Name", info.transform, "");
		mc.characterNationalityLabel = Label("Nationality", info.transform, "");
		mc.characterDOBLabel = Label("DOB", info.transform, "");
		mc.characterPOBLabel = Label("POB", info.transform, "");
		CharacterStrengths cs = info.AddComponent<CharacterStrengths>();
		cs.onSpriteName = "strength_on";
		cs.offSpriteName = "strength_off";
		// All three strength tables start with every indicator on the off sprite.
		cs.sTable = Indicators("S", info.transform, "strength_off");
		cs.aTable = Indicators("A", info.transform, "strength_off");
		cs.vTable = Indicators("V", info.transform, "strength_off");
		mc.characterStrenghts = cs;
		mc.characterInformationWindow = info.GetComponent<AbstractAppear>();
		GameObject bio = Window("Character biography", r);
		mc.characterBiographyLabel = Label("Biography", bio.transform, "");
		mc.characterBiographyWindow = bio.GetComponent<AbstractAppear>();
		GameObject image = Window("Character image", r, right);
		mc.characterBackground = Tex("Background", image.transform);
		mc.characterFullPicture = Tex("Full picture", image.transform);
		mc.characterImageWindow = image.GetComponent<AbstractAppear>();
		Transform chars = Obj("Characters", r).transform;
		// The descriptions sit under an inactive holder, so none of their components update.
		chars.gameObject.SetActive(false);
		mc.availableCharacters = new List<CharacterDescription>();
		// Each row holds the short name, full name, nationality, date of birth and place of birth,
		// then the S, A and V values as digit strings parsed below.
		string[][] data = {
			new[] { "Amp", "Amparo Vidal", "Spanish", "03/11/2031", "Valencia", "3", "4", "2" },
			new[] { "Stonewall", "Marcus Stone", "American", "17/02/2027", "Denver", "5", "1", "4" },
			new[] { "Shade", "Yuki Tanaka", "Japanese", "09/06/2033", "Osaka", "2", "5", "3" },
			new[] { "Mass", "Ivan Petrov", "Russian", "22/12/2025", "Novosibirsk", "4", "2", "5" } };
		for (int i = 0; i < data.Length; i++) {
			string[] c = data[i];
			CharacterDescription d = Obj(c[0], chars).AddComponent<CharacterDescription>();
			// id is the row index, 0 to 3, so it equals the character's position in
			// availableCharacters.
			d.id = i;
			d.shortName = c[0];
			d.fullName = c[1];
			d.nationality = c[2];
			d.dateOfBirth = c[3];
			d.placeOfBirth = c[4];
			d.s = int.Parse(c[5]);
			d.a = int.Parse(c[6]);
			d.v = int.Parse(c[7]);
			// The biography text, full picture and face sprite are all named from the short name:
			// row 0 gives Amp_bio, amp_full and face_amp.
			d.biography = Text(c[0] + "_bio", c[1] + " joined the squad from " + c[4] + ".");
			d.fullImage = Picture(c[0].ToLowerInvariant() + "_full");
			d.faceSpriteName = "face_" + c[0].ToLowerInvariant();
			mc.availableCharacters.Add(d);
		}
		// Back slides in from the left. Select and Play both slide in from the right and both send
		// OnSelectItem.
		mc.backButton = AppearButton("Back", r, left, "OnBack");
		mc.selectButton = AppearButton("Select", r, right, "OnSelectItem");
		mc.playButton = AppearButton("Play", r, right, "OnSelectItem");

		// Level selection and information.
		LevelSelectionWindow levels = Win<LevelSelectionWindow>("Scene selection", r, left);
		levels.scrollView = ScrollView(levels.transform);
		levels.levelTable = Obj("Table", levels.scrollView.transform).AddComponent<UITable>();
		// Two thumbnails per row with 4 units of padding.
		levels.levelTable.columns = 2;
		levels.levelTable.padding = new Vector2(4, 4);
		levels.levelThumbnailPrefab = ThumbnailPrefab();
		// A drag area whose UIDragScrollView points at the level scroll view.
		levels.dragListener = Obj("Drag", levels.transform, typeof(BoxCollider), typeof(UIDragScrollView));
		levels.dragListener.GetComponent<UIDragScrollView>().scrollView = levels.scrollView;
		mc.sceneSelectionWindow = levels.GetComponent<AbstractAppear>();
		LevelInformationWindow linfo = Win<LevelInformationWindow>("Scene information", r, right);
		// The information window, like the loading screen below, keeps a link to the selection
		// window.
		linfo.levelSelectionWindow = levels;
		linfo.levelName = Label("Level name", linfo.transform, "");
		linfo.missionLabel = Label("Mission", linfo.transform, "");
		linfo.levelThumbnail = Tex("Thumbnail", linfo.transform);
		linfo.difficultyTable = Indicators("Difficulty", linfo.transform, LevelInformationWindow.DIFFICULTY_OFF_SPRITE_NAME);
		mc.sceneInformationWindow = linfo.GetComponent<AbstractAppear>();
		mc.sceneLoadingScreen = LoadingScreenUI(r);
		mc.sceneLoadingScreen.gameObject.SetActive(false);
		mc.sceneLoadingScreen.levelSelectionWindow = levels;
		UISprite busy = Sprite("Loading icon", r, "loading_icon", 64, 64);
		// The loading icon updates every 0.1 s and starts hidden.
		busy.gameObject.AddComponent<LoadingIconBehavior>().updateTime = 0.1f;
		busy.gameObject.SetActive(false);
		mc.loadingIcon = busy.gameObject;

		// Leaderboards.
		GameObject boards = Obj("Leaderboards", r);
		// Built with Obj, not Window, and given its menuController by hand. The menu keeps the
		// GameObject itself rather than an appear component.
		boards.SetActive(false);
		LeaderboardsWindow lw = boards.AddComponent<LeaderboardsWindow>();
		lw.menuController = mc;
		lw.levelLabel = Label("Level", boards.transform, "");
		lw.errorLabel = Label("Error", boards.transform, "");
		lw.leaderboardScrollView = ScrollView(boards.transform);
		lw.leaderboardTable = Obj("Table", lw.leaderboardScrollView.transform).AddComponent<UITable>();
		lw.leaderboardTable.columns = 1;
		lw.leaderboardRowPrefab = RowPrefab();
		// Previous and Next send to the leaderboards object itself, not the menu root.
		Button("Previous", boards.transform, boards, "OnPreviousLevel");
		Button("Next", boards.transform, boards, "OnNextLevel");
		mc.leaderboardsWindow = boards;

		// About: slides in from the right by its anchors.
		GameObject about = Sprite("About", r, "about_window", 400, 300).gameObject;
		about.SetActive(false);
		UIWidget aw = about.GetComponent<UIWidget>();
		// Anchored to the root. Left and right sit at its right edge minus 420 and minus 20, so
		// the window is 400 wide. Bottom and top sit 150 either side of its vertical centre, so it
		// is 300 high.
		aw.leftAnchor.Set(r, 1f, -420);
		aw.rightAnchor.Set(r, 1f, -20);
		aw.bottomAnchor.Set(r, 0.5f, -150);
		aw.topAnchor.Set(r, 0.5f, 150);
		// Set up by hand like Window's appears: 0.3 s, the menu, and an empty synchronized array.
		AnchorAppear aa = about.AddComponent<AnchorAppear>();
		aa.direction = AnchorAppear.AppearDirection.FROM_RIGHT;
		aa.duration = 0.3f;
		aa.positionCurve = Curve();
		aa.menuController = mc;
		aa.synchronized = new AbstractAppear[0];
		AboutWindow credits = about.AddComponent<AboutWindow>();
		credits.scrollView = ScrollView(about.transform);
		credits.creditsLabel = Label("Credits", credits.scrollView.transform, "");
		credits.creditsText = Text("credits", "CREDITS\nProgramming\nArt\nSound\nThanks for playing!");
		credits.autoScrollSpeed = 20f;
		mc.aboutWindow = aa;

		// Accounts.
		LoginWindow login = UserWin<LoginWindow>("Login", r, "OnLogin", "OnForgotPassword", "OnCreateAccount");
		login.windowTitle = Label("Title", login.transform, "LOG IN");
		login.userInput = Input("User", login.transform);
		login.passwordInput = Input("Password", login.transform, true);
		UserWindow user = UserWin<UserWindow>("User info", r, "OnLogout", "OnModify");
		user.userLabel = Label("User", user.transform, "");
		user.scoreLabel = Label("Score", user.transform, "");
		ForgotPasswordWindow forgot = UserWin<ForgotPasswordWindow>("Forgot password", r, "OnNext");
		forgot.userInput = Input("User", forgot.transform);
		CreateAccountWindow create = UserWin<CreateAccountWindow>("Create account", r, "OnSubmit");
		create.mailInput = Input("Mail", create.transform);
		create.userInput = Input("User", create.transform);
		create.pass1Input = Input("Password", create.transform, true);
		create.pass2Input = Input("Repeat password", create.transform, true);
		ChangePasswordWindow change = UserWin<ChangePasswordWindow>("Change password", r, "OnSubmit");
		change.pass1Input = Input("Password", change.transform, true);
		change.pass2Input = Input("Repeat password", change.transform, true);
		change.tokenInput = Input("Token", change.transform);
		ModifyAccountWindow modify = UserWin<ModifyAccountWindow>("Modify account", r, "OnNext");
		// The mail toggle starts on, making it the preselected change.
		modify.emailToggle = Toggle("Change mail", modify.transform, null, null, 1);
		modify.passTogle = Toggle("Change password", modify.transform, null, null, 1);
		modify.emailToggle.startsActive = true;
		ModifyMailWindow mail = UserWin<ModifyMailWindow>("Modify mail", r, "OnSubmit");
		mail.mail1Input = Input("Mail", mail.transform);
		mail.mail2Input = Input("Repeat mail", mail.transform);
		mail.tokenInput = Input("Token", mail.transform);
		// Links are set only after every account window exists. Login leads to forgot and create;
		// forgot, create and change lead back to login; forgot and modify lead on to change.
		login.forgotPasswordWindow = forgot;
		login.createAccountWindow = create;
		forgot.loginWindow = create.loginWindow = change.loginWindow = login;
		forgot.changePasswordWindow = modify.changePasswordWindow = change;
		// The menu keeps each account window's appear component rather than the window itself.
		mc.loginWindow = login.GetComponent<AbstractAppear>();
		mc.userWindow = user.GetComponent<AbstractAppear>();
		mc.forgotPasswordWindow = forgot.GetComponent<AbstractAppear>();
		mc.createAccountWindow = create.GetComponent<AbstractAppear>();
		mc.changePasswordWindow = change.GetComponent<AbstractAppear>();
		mc.modifyAccountWindow = modify.GetComponent<AbstractAppear>();
		mc.modifyMailWindow = mail.GetComponent<AbstractAppear>();

		// Setup: audio, gyroscope, sensitivity, language, and its marker line.
		SetupWindow setup = Win<SetupWindow>("Setup window", r);
		SetupControls(setup);
		UISprite language = Sprite("Language", setup.transform, "popup", 200, 40);
		language.gameObject.AddComponent<BoxCollider>().size = new Vector3(200, 40, 1);
		language.gameObject.AddComponent<UIPopupList>().textLabel = Label("Label", language.transform, "");
		// The language popup is a 200 by 40 sprite with a matching collider, a UIPopupList writing
		// to its child label, and LanguageSelection.
		language.gameObject.AddComponent<LanguageSelection>();
		MarkerLineAppear marker = Obj("Marker line", setup.transform).AddComponent<MarkerLineAppear>();
		// The marker line starts inactive, with a filled line sprite and a point sprite.
		marker.gameObject.SetActive(false);
		marker.line = Sprite("Line", marker.transform, "marker_line", 200, 4);
		marker.line.type = UISprite.Type.Filled;
		marker.point = Sprite("Point", marker.transform, "marker_point", 12, 12);
		marker.duration = 0.5f; // outlasts the window's fade
		marker.animationCurve = Curve();
		marker.menuController = mc;
		marker.synchronized = new AbstractAppear[0];
		setup.markerLine = marker;
		mc.setupWindow = setup.GetComponent<AbstractAppear>();

		// Help: tap and gyroscope pages for 16:9 and 4:3 screens.
		HelpScreen help = Win<HelpScreen>("Help", r);
		help.texture_16_9 = Tex("Help 16_9", help.transform);
		help.texture_4_3 = Tex("Help 4_3", help.transform);
		// Both help texture slots start hidden.
		help.texture_16_9.gameObject.SetActive(false);
		help.texture_4_3.gameObject.SetActive(false);
		help.tapHelp_16_9 = Picture("tap_16_9");
		help.gyroHelp_16_9 = Picture("gyro_16_9");
		help.tapHelp_4_3 = Picture("tap_4_3");
		help.gyroHelp_4_3 = Picture("gyro_4_3");
		// Next and Exit send to the help screen's own object, and the screen keeps their sprites.
		help.nextButton = Button("Next", help.transform, help.gameObject, "OnNext", "NEXT").GetComponent<UISprite>();
		help.exitButton = Button("Exit", help.transform, help.gameObject, "OnExit", "EXIT").GetComponent<UISprite>();
		mc.helpScreen = help.GetComponent<AbstractAppear>();

		// Social sharing and the cheat code window.
		SocialWindow social = Win<SocialWindow>("Social", r);
		// Each network button calls On plus its name on the social window, e.g. OnGooglePlus.
		foreach (string s in new[] { "Facebook", "Twitter", "GooglePlus" })
			Button(s, social.transform, social.gameObject, "On" + s, s);
		mc.socialWindow = social.GetComponent<AbstractAppear>();
		// The cheat window's OK sends OnCheat to the menu root.
		GameObject cheat = Window("Cheat", r);
		Input("Code", cheat.transform);
		Button("OK", cheat.transform, root, "OnCheat", "OK");
		mc.cheatWindow = cheat.GetComponent<AbstractAppear>();
		return root;
	}

	// The first navigation system's credits: a clipped panel whose text scrolls up, fades out and starts again (CreditsPanelBehavior).
	static GameObject CreditsPanel(GameObject window) {
		// Clips to 500 by 300 around the panel's centre. The method returns the window it was
		// given, not the panel.
		UIPanel p = Obj("Panel", window.transform).AddComponent<UIPanel>();
		p.clipping = UIDrawCall.Clipping.SoftClip;
		p.baseClipRegion = new Vector4(0, 0, 500, 300);
		Obj("Background", p.transform).transform.localScale = new Vector3(500, 300, 1); // the text's height, as a scale
		Label("Text", p.transform, "CREDITS\nProgramming\nArt\nSound\nThanks for playing!");
		p.gameObject.AddComponent<CreditsPanelBehavior>().scrollSpeed = 300f;
		return window;
	}

	// The setup window's audio and gyroscope toggles and its sensitivity slider.
	static void SetupControls(SetupWindow setup) {
		// Both toggles send their handler to the setup window.
		setup.audioToggle = Toggle("Audio", setup.transform, setup, "OnAudio");
		setup.gyroscopeToggle = Toggle("Gyroscope", setup.transform, setup, "OnGyroscope");
		// Background and foreground are both 300 by 20 with a matching collider. Each change calls
		// OnSlider on the setup window through the slider's onChange list.
		UISprite slider = Sprite("Sensitivity", setup.transform, "slider_background", 300, 20);
		slider.gameObject.AddComponent<BoxCollider>().size = new Vector3(300, 20, 1);
		setup.sensitivitySlider = slider.gameObject.AddComponent<UISlider>();
		setup.sensitivitySlider.backgroundWidget = slider;
		setup.sensitivitySlider.foregroundWidget = Sprite("Foreground", slider.transform, "slider_foreground", 300, 20);
		setup.sensitivitySlider.onChange.Add(new EventDelegate(setup, "OnSlider"));
	}

	// A level thumbnail for the level selection table.
	static GameObject ThumbnailPrefab() {
		// A 180 by 120 widget on the ui layer with a matching collider and a UIDragScrollView, so
		// a drag that starts on a thumbnail can move the list.
		GameObject o = Prefab("Level thumbnail");
		o.layer = ui;
		UIWidget w = o.AddComponent<UIWidget>();
		w.width = 180;
		w.height = 120;
		o.AddComponent<BoxCollider>().size = new Vector3(180, 120, 1);
		o.AddComponent<UIDragScrollView>();
		LevelThumbnail t = o.AddComponent<LevelThumbnail>();
		t.thumbnail = Tex("Thumbnail", o.transform);
		t.glowSprite = Sprite("Glow", o.transform, "thumbnail_glow", 180, 120);
		// The star starts on the on sprite.
		t.starSprite = Sprite("Star", o.transform, LevelThumbnail.STAR_ON_SPRITE_NAME, 24, 24);
		t.starGlow = Sprite("Star glow", o.transform, "star_glow", 32, 32);
		return o;
	}

	// A leaderboard row: rank, user and score labels.
	static GameObject RowPrefab() {
		// A 400 by 30 row whose user label doubles as userWidget, with a 200-unit user area. The
		// current user shows in (1, 0.8, 0), other users in white.
		GameObject o = Prefab("Leaderboard row");
		o.layer = ui;
		UIWidget w = o.AddComponent<UIWidget>();
		w.width = 400;
		w.height = 30;
		LeaderboardRow row = o.AddComponent<LeaderboardRow>();
		row.rankLabel = Label("Rank", o.transform, "");
		row.userLabel = Label("User", o.transform, "");
		row.scoreLabel = Label("Score", o.transform, "");
		row.userWidget = row.userLabel;
		row.currentUserColor = new Color(1f, 0.8f, 0f, 1f);
		row.normalUserColor = Color.white;
		row.userAreaWidth = 200;
		return o;
	}
}
