/*
 * Builds in code the scenes and prefabs the game scripts load, and registers each builder with
 * EngineHost so it runs when that scene is loaded or that prefab is made; Commands.Start calls
 * RegisterAll before it loads the first scene. Scene builders run under the buildingScene flag, so
 * Obj records their parentless objects in SceneRoots, and Commands.Show leaves those out when it
 * lists popups. The helpers nest: Obj makes the object, Ui gives it a sized RectTransform, Add,
 * Txt and Img put one component on a new child, and Btn adds a Button beside an Image. Buttons
 * take their handler's name, which is the name the click command looks for.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost {
	/// <summary>
	/// The scenes and prefabs Unity would load from its files, built in code: each holds just the
	/// objects the scripts look up or bind, and buttons named after the handler they call.
	/// </summary>
	public static class Scenes {
		/// <summary>The first scene: services kept across scenes and the camera that picks the next scene.</summary>
		public const string First = "LoadScene";
		/// <summary>Root objects built by the scene builders (not popups).</summary>
		public static readonly HashSet<GameObject> SceneRoots = new HashSet<GameObject>();

		/// <summary>Registers every scene, prefab and resource with the engine stand-in.</summary>
		public static void RegisterAll() {
			// The first scene is registered under "LoadScene", the name Commands.Start passes to
			// EngineHost.LoadScene.
			Scene(First, BuildFirst);
			// The tutorial scene has only a camera with MainCameraController and a background, and
			// no canvas.
			Scene(VersionConfig.SCENE_TUTORIAL, () => Camera(false));
			Scene(VersionConfig.SCENE_MAIN_MENU_NAME, BuildMainMenu);
			Scene(VersionConfig.SCENE_GAME_1010_NAME, () => BuildGame(false));
			Scene(VersionConfig.SCENE_GAME_HEX_NAME, () => BuildGame(true));
			// Registers 2 folders × 3 × 10 = 60 sprites, each under its own path, such as "Skin
			// Shape/Hex/2_7"; each sprite is named after that path as well.
			foreach (string folder in new[] { "Skin Shape/1010/", "Skin Shape/Hex/" })
				for (int k = 0; k < 3; k++)
					for (int i = 0; i < 10; i++)
						EngineHost.RegisterResource(folder + k + "_" + i, Spr(folder + k + "_" + i));
			// The scene builders call Load only when a scene is built, and Commands.Start loads
			// the first scene after RegisterAll returns, so the prefabs registered here are there
			// when Load runs.
			RegisterPrefabs();
		}

		#region helpers
		/// <summary>
		/// True only while a scene builder runs, so prefab roots, which are built with it false,
		/// stay out of SceneRoots and count as popups.
		/// </summary>
		static bool buildingScene;

		static void Scene(string name, Action build) {
			EngineHost.RegisterScene(name, () => {
				buildingScene = true;
				// The finally resets the flag even when a builder throws, so objects built later
				// are not recorded as scene roots.
				try { build(); } finally { buildingScene = false; }
			});
		}

		static GameObject Obj(GameObject parent, string name, bool active = true) {
			GameObject go = new GameObject(name);
			// Passing false keeps the child's local position, rotation and scale at their defaults
			// instead of keeping the world values.
			if (parent != null) go.transform.SetParent(parent.transform, false);
			else if (buildingScene) SceneRoots.Add(go);
			// Children made inactive here stay inactive until a script turns them on, and
			// Commands.Live skips them until then.
			go.SetActive(active);
			return go;
		}

		static GameObject Ui(GameObject parent, string name, bool active = true, float height = 100f) {
			GameObject go = Obj(parent, name, active);
			// Reuses a RectTransform the object already has; every UI object is 600 wide and,
			// unless told otherwise, 100 high.
			RectTransform rt = go.GetComponent<RectTransform>() ?? go.AddComponent<RectTransform>();
			rt.sizeDelta = new Vector2(600f, height);
			return go;
		}

		/// <summary>
		/// Each Add makes a fresh child object, so each Text or Image has its own GameObject and
		/// shows in Show under that name.
		/// </summary>
		static T Add<T>(GameObject parent, string name, bool active = true) where T : Component => Ui(parent, name, active).AddComponent<T>();

		static Text Txt(GameObject parent, string name, string text = "", bool active = true) {
			Text t = Add<Text>(parent, name, active);
			t.text = text;
			return t;
		}

		static Image Img(GameObject parent, string name, bool active = true) {
			Image i = Add<Image>(parent, name, active);
			// The sprite takes the object's name, so Show prints an image under the name it was
			// built with until a script swaps the sprite.
			i.sprite = Spr(name);
			return i;
		}

		/// <summary>A button named after its handler, with its Image on the same object.</summary>
		static Button Btn(GameObject parent, string name, Action onClick, bool active = true) {
			Img(parent, name, active);
			// Finds the object Img just made under the parent, so the Button sits on the same
			// object as its Image.
			Button b = parent.transform.Find(name).gameObject.AddComponent<Button>();
			// With a null handler no listener is added, so callers can attach a component first
			// and then add a listener that calls it.
			if (onClick != null) b.onClick.AddListener(() => onClick());
			return b;
		}

		/// <summary>
		/// A 1×1 placeholder sprite; only its name is used, in what Show prints.
		/// </summary>
		static Sprite Spr(string name) => Sprite.Create(name, 1, 1);

		static GameObject Load(string path) => Resources.Load<GameObject>(path);

		/// <summary>A root canvas (a popup when a prefab makes it).</summary>
		static GameObject CanvasRoot(string name) {
			// A 600×1280 canvas: a scene root when a scene builder makes it, a popup when a prefab
			// builder does.
			GameObject go = Ui(null, name, true, 1280f);
			go.AddComponent<Canvas>();
			return go;
		}

		/// <summary>A CanvasGame popup: root canvas with its background and sliding main panel.</summary>
		static T Popup<T>(string name, out GameObject main) where T : CanvasGame {
			GameObject root = CanvasRoot(name);
			T c = root.AddComponent<T>();
			c.panelBgr = Img(root, "PanelBgr").gameObject;
			// The caller gets the main panel through the out parameter to add the popup's own
			// texts and buttons to it.
			c.panelMain = main = Ui(root, "PanelMain", true, 600f);
			return c;
		}

		/// <summary>A popup that only shows a message and closes with its HidePanelMain button.</summary>
		static GameObject Message(string name, string text) {
			CanvasGame c = Popup<CanvasGame>(name, out GameObject main);
			Txt(main, "TextMessage", text);
			Btn(main, "HidePanelMain", c.HidePanelMain);
			return c.gameObject;
		}

		/// <summary>A sliding message (daily mode, unlock notice): a canvas with a text.</summary>
		static GameObject Slide(string name, string text) {
			GameObject root = CanvasRoot(name);
			// Shrinks the canvas to 5×1, replacing the 600×1280 that CanvasRoot gave it.
			root.GetComponent<RectTransform>().sizeDelta = new Vector2(5f, 1f);
			// The text is named "Text" plus the prefab name, for example
			// TextMessageDailyModeBegin.
			Txt(root, "Text" + name, text);
			return root;
		}

		static void Camera(bool first) {
			GameObject cam = Obj(null, "Main Camera");
			// The MainCamera tag lets Camera.main find this camera; Commands.Drag uses it to turn
			// world points into touch positions.
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0, 0, -10);
			UnityEngine.Camera c = cam.AddComponent<UnityEngine.Camera>();
			c.orthographic = true;
			// An orthographic size of 5 makes the view 10 world units high, centred on the origin,
			// with the camera at z = -10.
			c.orthographicSize = 5;
			Obj(null, "background").AddComponent<SpriteRenderer>();
			// Only the first scene's camera gets MainCameraLoadScene; the camera of every other
			// scene gets MainCameraController.
			if (first) cam.AddComponent<MainCameraLoadScene>();
			else cam.AddComponent<MainCameraController>();
		}
		#endregion

		#region scenes
		static void BuildFirst() {
			Camera(true);
			GameObject gs = Obj(null, "GlobalServices");
			// The ads script starts first, so it hears GlobalServices' first update notification.
			GoogleMobileAdsDemoScript admob = gs.AddComponent<GoogleMobileAdsDemoScript>();
			GlobalServices g = gs.AddComponent<GlobalServices>();
			g.admob = admob;
			g.canvasLeaves = Obj(null, "CanvasLeaves");
			g.canvasExitGamePrefab = Load("Prefab/CanvasExitGame");
			g.canvasTutorialPrefab = Load("Prefab/CanvasTutorial");
			g.inAppPurchaser = gs.AddComponent<Purchaser>();
			// StoreEvents and GAv3 carry no components; only their names are there.
			Obj(null, "StoreEvents");
			Obj(null, "GAv3");

			GameObject am = Obj(null, "AudioManager");
			AudioManager a = am.AddComponent<AudioManager>();
			a.audioSource = am.AddComponent<AudioSource>();
			a.audioSource.playOnAwake = false;
			// The music source (playOnAwake) doubles as the bird-song source.
			a.audioBirdSing = am.AddComponent<AudioSource>();
			a.audioBirdSing.playOnAwake = true;
			// Reflection gives each public AudioClip field a clip named after the field, such as
			// musicBackground, and each AudioClip[] field six clips, field_0 to field_5.
			foreach (FieldInfo f in typeof(AudioManager).GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (f.FieldType == typeof(AudioClip)) f.SetValue(a, Clip(f.Name));
				if (f.FieldType == typeof(AudioClip[])) {
					AudioClip[] clips = new AudioClip[6];
					for (int i = 0; i < clips.Length; i++) clips[i] = Clip(f.Name + "_" + i);
					f.SetValue(a, clips);
				}
			}
			// This must follow the loop, because musicBackground and buttonClicked are null until
			// the loop fills them.
			a.audioBirdSing.clip = a.musicBackground;
			a.audioSource.clip = a.buttonClicked;

			Obj(null, "ThemeModeController").AddComponent<ThemeModeController>();
			Obj(null, "FirebaseRemoteConfig").AddComponent<FirebaseRemoteConfig>();
			// The debug canvas is built in the first scene, so it is a scene root and Show does
			// not list it as a popup.
			GameObject dbg = CanvasRoot("CanvasDebug");
			CanvasDebug d = dbg.AddComponent<CanvasDebug>();
			d.textDebug = Txt(dbg, "TextDebug");
			Btn(dbg, "CloseCanvas", d.CloseCanvas);
		}

		static AudioClip Clip(string name) => AudioClip.Create(name);

		static void BuildMainMenu() {
			Camera(false);
			GameObject root = CanvasRoot("CanvasMainMenu");
			CanvasMainMenu m = root.AddComponent<CanvasMainMenu>();
			Btn(root, "ButtonPlayNow", m.ButtonPlayNow);
			Btn(root, "ButtonPlayHex", m.ButtonPlayHex);
			Btn(root, "ButtonPlayDoubleCross", m.ButtonPlayDoubleCross);
			foreach (int size in new[] { 9, 10, 11 })
				Btn(root, "ButtonPlay1010WithSize" + size, () => m.ButtonPlay1010WithSize(size));
			Btn(root, "ButtonLeader", m.ButtonLeader);
			Btn(root, "ButtonSettings", m.ButtonSettings);
			Btn(root, "ButtonMoreSettings", m.ButtonMoreSettings);
			Btn(root, "ButtonRate", m.ButtonRate);
			Btn(root, "ButtonNoAds", m.ButtonNoAds);
			Btn(root, "ButtonToogleDayNight", m.ButtonToogleDayNight);
			Btn(root, "ButtonShowTutorial", m.ButtonShowTutorial);
			m.buttonWatchAd = Btn(root, "ButtonWatchAds", m.ButtonWatchAds);

			// Built without a handler, so the listener added next can call the DailyModeButton
			// component that goes on the same object.
			Button daily = Btn(root, "ButtonDailyMode", null);
			DailyModeButton dm = daily.gameObject.AddComponent<DailyModeButton>();
			daily.onClick.AddListener(() => dm.ButtonDailyMode());
			dm.button = m.buttonDailyMode = daily;
			// The countdown starts inactive, so Show leaves it out until a script turns it on.
			dm.textDailyCountDown = Txt(daily.gameObject, "TextDailyCountDown", "", false);
			dm.halo = Obj(daily.gameObject, "Halo");
			dm.halo.AddComponent<RotateAroundForever>();
			dm.spriteLocked = Spr("DailyModeLocked");

			Button gift = Btn(root, "ReceiveGift", null);
			ButtonGift bg = gift.gameObject.AddComponent<ButtonGift>();
			gift.onClick.AddListener(() => bg.ReceiveGift());
			bg.button = gift;
			bg.imageGift = Img(gift.gameObject, "ImageGift");
			bg.imageGift.gameObject.AddComponent<ScaleForever>();
			bg.textCountdown = Txt(gift.gameObject, "TextGiftCountdown", "", false);

			GameObject more = Ui(root, "MoreGamesContainer");
			MoreGamesContainer mc = more.AddComponent<MoreGamesContainer>();
			mc.buttons = new ButtonMoreGames[3];
			for (int i = 0; i < mc.buttons.Length; i++) {
				// b and bm are declared inside the loop, so each listener calls its own
				// ButtonMoreGames.
				Button b = Btn(more, "ShowGame" + i, null);
				ButtonMoreGames bm = mc.buttons[i] = b.gameObject.AddComponent<ButtonMoreGames>();
				b.onClick.AddListener(() => bm.ShowGame());
				GameObject img = Ui(b.gameObject, "GameImage" + i);
				img.AddComponent<RawImage>();
				bm.wwwImage = img.AddComponent<WWWImage>();
			}
			Img(root, "Logo").gameObject.AddComponent<AutoNativeSize>();
			GameObject stars = Ui(root, "Stars");
			stars.AddComponent<AutoNativeSizeChilds>();
			for (int i = 0; i < 3; i++) Img(stars, "Star" + i);
			// Every menu button clicks through the effects source (its clip is buttonClicked).
			ButtonAudioSource click = root.AddComponent<ButtonAudioSource>();
			// The click source comes from the AudioManager built in the first scene.
			click.audioSource = AudioManager.AudioSource();
			// The true argument includes inactive buttons. These listeners are added after each
			// button's handler, so the click sound plays after the handler runs, and buttons added
			// to this canvas later get no click sound.
			foreach (Button b in root.GetComponentsInChildren<Button>(true)) b.onClick.AddListener(() => click.PlayButtonClicked());
		}

		static void BuildGame(bool hex) {
			Camera(false);
			GameObject gco = Obj(null, "GameController");
			// The hex scene uses the GameControllerHex subclass; the fields set below are the same
			// for both.
			GameController gc = hex ? gco.AddComponent<GameControllerHex>() : gco.AddComponent<GameController>();
			gc.board = Obj(null, "Board");
			gc.board.AddComponent<Board>();
			gc.boardUI = Obj(null, "BoardUI");
			gc.blockList = Obj(null, "BlockList");
			BlockList bl = gc.blockList.AddComponent<BlockList>();

			gc.magicHat = Obj(null, "MagicHat");
			// The hat sits at (-2, 4), and its 1.6 × 1.6 BoxCollider2D centre is the point
			// Commands.Drag aims at for a hat drop.
			gc.magicHat.transform.position = new Vector3(-2f, 4f, 0f);
			gc.magicHat.AddComponent<SpriteRenderer>();
			gc.hatBounds = Obj(gc.magicHat, "HatBounds");
			gc.hatBounds.AddComponent<BoxCollider2D>().size = new Vector2(1.6f, 1.6f);
			gc.hatPosition = Obj(gc.magicHat, "HatPosition");
			gc.magicWandParent = Obj(gc.magicHat, "MagicWand");
			gc.particleMagicHatApply = Obj(gc.magicHat, "ParticleMagicHatApply");
			gc.particleMagicHatApply.AddComponent<ParticleSystem>();

			GameObject ui = CanvasRoot("CanvasGame");
			gc.mainCanvas = ui.GetComponent<Canvas>();
			// The bomb canvas is a separate root canvas beside CanvasGame, so both are scene
			// roots.
			gc.bombCanvas = CanvasRoot("CanvasBomb").GetComponent<Canvas>();
			gc.scoreboard = Ui(ui, "Scoreboard");
			gc.textPointsScored = Txt(Ui(gc.scoreboard, "PointsScored"), "TextPointsScored", "0");
			gc.textBestScore = Txt(Ui(gc.scoreboard, "BestScore"), "TextBestScore");
			gc.textNumMagicHat = Txt(ui, "TextNumMagicHat");
			gc.textPointsAdd = Txt(ui, "TextPointsAdd", "", false);
			gc.canvasTime = Ui(ui, "CanvasTime", false);
			gc.textTime = Txt(gc.canvasTime, "TextTime");
			Btn(ui, "PauseGame", gc.PauseGame);
			Btn(ui, "ShowCanvasBuyMagicHat", gc.ShowCanvasBuyMagicHat);
			gc.buttonChangeSkin = Btn(ui, "ChangeToNextSkin", gc.ChangeToNextSkin);
			gc.buttonRotates = new Button[3];
			for (int i = 0; i < 3; i++) {
				// A copy made on each pass; the lambda captures it, so RotateBlock0 rotates slot
				// 0. Capturing the shared loop variable i would pass 3 to every button.
				int slot = i;
				// The rotate buttons start inactive and count for click only after a script turns
				// them on.
				gc.buttonRotates[i] = Btn(ui, "RotateBlock" + i, () => bl.RotateBlock(slot), false);
			}
			gc.canvasButtonDoubleCrossTutorial = Ui(ui, "CanvasButtonDoubleCrossTutorial", false);
			Btn(gc.canvasButtonDoubleCrossTutorial, "ButtonTurorialDoubleCross", gc.ButtonTurorialDoubleCross);
			gc.canvasTutorialDoubleCrossPrefab = Load("Prefab/CanvasTutorialDoubleCross");
			gc.bombPrefab = Load("Prefab/Bomb");
		}
		#endregion

		#region prefabs
		/// <summary>
		/// Prefixes "Prefab/", so Load("Prefab/Bomb") in BuildGame finds the builder registered
		/// here as "Bomb".
		/// </summary>
		static void Prefab(string name, Func<GameObject> build) => EngineHost.RegisterPrefab("Prefab/" + name, build);

		static void RegisterPrefabs() {
			Prefab("CanvasSignIn", () => Slide("CanvasSignIn", "Signing in..."));
			Prefab("CanvasTutorial", () => Message("CanvasTutorial", "How to play this mode"));
			Prefab("CanvasTutorialDoubleCross", () => Message("CanvasTutorialDoubleCross", "Each colour group gains a dot per 10 tiles"));
			Prefab("CanvasDidRemoveAds", () => Message("CanvasDidRemoveAds", "Ads are removed"));
			Prefab("MessageDailyModeLocked", () => Slide("MessageDailyModeLocked", "Score 1100 points to unlock"));
			Prefab("MessageDailyModeUnlocked", () => Slide("MessageDailyModeUnlocked", "Daily mode unlocked!"));
			Prefab("MessageDailyModeRule", () => Slide("MessageDailyModeRule", "Clear all the ice in 90 seconds"));
			Prefab("MessageDailyModeBegin", () => Slide("MessageDailyModeBegin", "Begin!"));
			Prefab("MessageDailyModeAllCleared", () => Slide("MessageDailyModeAllCleared", "All ice cleared!"));
			Prefab("MessageDailyModeTimeUp", () => Slide("MessageDailyModeTimeUp", "Time up!"));
			Prefab("MessageDailyModeNoMoves", () => Slide("MessageDailyModeNoMoves", "No more moves!"));
			Prefab("PopupBoardClearedBonus", () => Slide("PopupBoardClearedBonus", "Board cleared! +1000"));
			Prefab("PopupMagicHatAdd", () => {
				GameObject root = CanvasRoot("PopupMagicHatAdd");
				MagicHatAdd h = root.AddComponent<MagicHatAdd>();
				h.textMessage = Txt(root, "TextMagicHatAddMessage");
				h.textNumHat = Txt(root, "TextMagicHatAddNum");
				return root;
			});
			Prefab("TileDots", () => {
				GameObject root = Obj(null, "TileDots");
				// The three dots start inactive.
				for (int i = 0; i < 3; i++) Obj(root, "Dot" + i, false).AddComponent<SpriteRenderer>();
				return root;
			});
			Prefab("Bomb", () => {
				GameObject root = Obj(null, "Bomb");
				Obj(root, "Bomb").AddComponent<SpriteRenderer>();
				Txt(Ui(root, "Canvas"), "TextBombCount");
				Obj(root, "BombWarning", false).AddComponent<Animator>();
				return root;
			});
			Prefab("SmileFace", () => {
				GameObject root = Obj(null, "SmileFace");
				SmileFace s = root.AddComponent<SmileFace>();
				s.sp = root.AddComponent<SpriteRenderer>();
				s.smile1 = Spr("Smile1");
				s.smile2 = Spr("Smile2");
				return root;
			});
			Prefab("CanvasExitGame", () => {
				CanvasExitGame c = Popup<CanvasExitGame>("CanvasExitGame", out GameObject main);
				Txt(main, "TextExitGame", "Exit the game?");
				Btn(main, "ButtonYes", c.ButtonYes);
				Btn(main, "ButtonNo", c.ButtonNo);
				return c.gameObject;
			});
			Prefab("CanvasNewGame", () => {
				CanvasNewGame c = Popup<CanvasNewGame>("CanvasNewGame", out GameObject main);
				Btn(main, "ButtonClassic", c.ButtonClassic);
				Btn(main, "ButtonBombMode", c.ButtonBombMode);
				c.buttonHard = Btn(main, "ButtonHardMode", c.ButtonHardMode);
				Btn(main, "ButtonRotateMode", c.ButtonRotateMode);
				Btn(main, "HidePanelMain", c.HidePanelMain);
				return c.gameObject;
			});
			Prefab("CanvasSelectSkin", () => {
				GameObject root = CanvasRoot("CanvasSelectSkin");
				CanvasSelectSkin s = root.AddComponent<CanvasSelectSkin>();
				s.mainPanel = Img(root, "MainPanel").gameObject;
				s.buttons = new Button[3];
				for (int i = 0; i < s.buttons.Length; i++) {
					int index = i;
					s.buttons[i] = Btn(s.mainPanel, "ButtonSelect" + i, () => s.ButtonSelect(index));
					Img(s.buttons[i].gameObject, "SkinColor" + i);
				}
				Btn(s.mainPanel, "ButtonBack", s.ButtonBack);
				return root;
			});
			Prefab("CanvasMoreSettingsPopup", () => {
				GameObject root = CanvasRoot("CanvasMoreSettingsPopup");
				CanvasMainMenuPopUp p = root.AddComponent<CanvasMainMenuPopUp>();
				GameObject panel = p.panelButtonsObj = Ui(root, "PanelButtons");
				// The button panel starts at zero scale and so takes up no space until something
				// scales it up.
				panel.transform.localScale = Vector3.zero;
				Btn(panel, "ButtonRemoveAds", p.ButtonRemoveAds);
				Btn(panel, "ButtonFacebook", p.ButtonFacebook);
				Btn(panel, "ButtonTwitter", p.ButtonTwitter);
				Btn(panel, "ButtonFreeTips", p.ButtonFreeTips);
				Btn(panel, "ButtonClose", p.ButtonClose);
				// SoundToggles puts SoundMusicToogle on the panel; the day/night button and the
				// share buttons are then wired to that same component.
				SoundMusicToogle t = SoundToggles(panel);
				t.imgButtonToogleDayNight = Btn(panel, "ToogleDayNight", t.ToogleDayNight).image;
				// Both share buttons pass the fixed string "BlockPuzzle".
				Button fb = Btn(panel, "ShareFacebook", () => t.ShareFacebook("BlockPuzzle"));
				t.hatFb = Ui(fb.gameObject, "HatFb");
				t.textNumHatFb = Txt(t.hatFb, "TextNumHatFb");
				Button tw = Btn(panel, "ShareTwitter", () => t.ShareTwitter("BlockPuzzle"));
				t.hatTwitter = Ui(tw.gameObject, "HatTwitter");
				t.textNumHatTwitter = Txt(t.hatTwitter, "TextNumHatTwitter");
				return root;
			});
			Prefab("CanvasAddMagicHat", () => {
				CanvasAddMagicHat c = Popup<CanvasAddMagicHat>("CanvasAddMagicHat", out GameObject main);
				c.textMessage = Txt(main, "TextAddMagicHatMessage");
				c.textNumHat = Txt(main, "TextAddMagicHatNum");
				Btn(main, "ShowTextNumHat", c.ShowTextNumHat);
				Btn(main, "DestroyMe", c.DestroyMe);
				return c.gameObject;
			});
			Prefab("CanvasGameOverDailyModeIntro", () => {
				CanvasGameOverDailyModeIntro c = Popup<CanvasGameOverDailyModeIntro>("CanvasGameOverDailyModeIntro", out GameObject main);
				Txt(main, "TextDailyModeIntro", "Clear all the ice in 90 seconds");
				Btn(main, "ButtonOK", c.ButtonOK);
				Btn(main, "HidePanelMain", c.HidePanelMain);
				return c.gameObject;
			});
			Prefab("CanvasGameOverDailyMode", () => {
				CanvasGameOverDailyMode c = Popup<CanvasGameOverDailyMode>("CanvasGameOverDailyMode", out GameObject main);
				c.textMessage = Txt(main, "TextDailyModeResult", "NO MORE MOVES!");
				Btn(main, "ButtonOK", c.ButtonOK);
				return c.gameObject;
			});
			Prefab("CanvasGameOverDailyModeWon", () => {
				CanvasGameOverWonDailyMode c = Popup<CanvasGameOverWonDailyMode>("CanvasGameOverDailyModeWon", out GameObject main);
				c.textMessage = Txt(main, "TextDailyModeWon", "You won! Pick a gift");
				c.hatGift = Img(main, "HatGift", false).gameObject;
				c.textNumHat = Txt(c.hatGift, "TextNumHatGift");
				c.textNumHatCurrent = Txt(main, "TextNumHatCurrent");
				c.giftButtons = new Button[3];
				for (int i = 0; i < c.giftButtons.Length; i++) {
					int index = i;
					c.giftButtons[i] = Btn(main, "ButtonClickReward" + i, () => c.ButtonClickReward(index));
				}
				c.buttonOK = Btn(main, "ButtonOK", c.ButtonOK, false);
				return c.gameObject;
			});
			Prefab("CanvasPause", () => {
				CanvasPause c = Popup<CanvasPause>("CanvasPause", out GameObject main);
				Btn(main, "ButtonRestart", c.RestartGame);
				Btn(main, "BackToHome", c.BackToHome);
				Btn(main, "ButtonBuyMagicHat", c.ButtonBuyMagicHat);
				Btn(main, "HidePanelMain", c.HidePanelMain);
				SoundToggles(main);
				return c.gameObject;
			});
			Prefab("CanvasBuyMagicHat", () => {
				CanvasBuyMagicHat c = Popup<CanvasBuyMagicHat>("CanvasBuyMagicHat", out GameObject main);
				Btn(main, "ButtonBuyMagicHat", c.ButtonBuyMagicHat);
				Btn(main, "ButtonNoAds", c.ButtonNoAds);
				Btn(main, "ButtonBack", c.ButtonBack);
				Btn(main, "ButtonQuestion", c.ButtonQuestion);
				return c.gameObject;
			});
			Prefab("CanvasMagicHatTutorial", () => {
				CanvasMagicHatTutorial c = Popup<CanvasMagicHatTutorial>("CanvasMagicHatTutorial", out GameObject main);
				c.textPage = Txt(main, "TextPage", "1/2");
				c.textContent1 = Txt(main, "TextContent1", "Drop a block into the hat: it becomes one cell");
				c.textContent2 = Txt(main, "TextContent2", "A hat every 1000 points", false);
				c.textNumHat = Txt(main, "TextNumHatTutorial");
				Btn(main, "ButtonNextPage", c.ButtonNextPage);
				return c.gameObject;
			});
			Prefab("CanvasGameOver", () => GameOverCanvas<CanvasGameOver>("CanvasGameOver", c => {
				Btn(c.panelMain, "RestartGame", c.RestartGame);
				Btn(c.panelMain, "BackToHome", c.BackToHome);
				Btn(c.panelMain, "CheckTest", c.CheckTest);
				Btn(c.panelMain, "RestartTest", c.RestartTest);
			}));
			Prefab("CanvasGameOverUseHat", () => GameOverCanvas<CanvasGameOverContinue>("CanvasGameOverUseHat", c => {
				Btn(c.panelMain, "ButtonUseMagicHat", c.ButtonUseMagicHat);
				Btn(c.panelMain, "ButtonNo", c.ButtonNo);
			}));
			Prefab("CanvasGameOverWatchVideo", () => GameOverCanvas<CanvasGameOverContinue>("CanvasGameOverWatchVideo", c => {
				Btn(c.panelMain, "ButtonWatchVideo", c.ButtonWatchVideo);
				Btn(c.panelMain, "ButtonNo", c.ButtonNo);
			}));
		}

		/// <summary>The sound and music toggles of a SoundMusicToogle panel.</summary>
		static SoundMusicToogle SoundToggles(GameObject panel) {
			SoundMusicToogle t = panel.AddComponent<SoundMusicToogle>();
			t.imgButtonToogleSound = Btn(panel, "ToogleSound", t.ToogleSound).image;
			t.imgButtonToogleMusic = Btn(panel, "ToogleMusic", t.ToogleMusic).image;
			foreach (FieldInfo f in typeof(SoundMusicToogle).GetFields())
				if (f.FieldType == typeof(Sprite) && f.GetValue(t) == null) f.SetValue(t, Spr(f.Name));
			return t;
		}

		/// <summary>Game over screens; the continue screens have no final score text.</summary>
		static GameObject GameOverCanvas<T>(string name, Action<T> buttons) where T : CanvasGameOver {
			T c = Popup<T>(name, out GameObject main);
			// The sprite starts named "MainImage", which Show leaves out, so Show names the sprite
			// only after a script replaces it, for example with GameOverBombExploded.
			c.mainImage = Img(main, "MainImage");
			c.spriteBombExploded = Spr("GameOverBombExploded");
			c.panelMessage = Ui(main, "PanelMessage");
			// The test is on the exact type, so CanvasGameOverContinue, though a CanvasGameOver,
			// takes the else branch and gets no final points or best texts.
			if (typeof(T) == typeof(CanvasGameOver)) {
				c.textMessage = Txt(main, "TextGameOver", "GAME OVER");
				c.textFinalPoints = Txt(main, "TextFinalPoints");
				c.textBest = Txt(main, "TextBest");
			} else {
				c.textMessage = Txt(main, "TextContinue", "No more moves! Continue?");
			}
			// Buttons are added after the texts, so in panelMain they follow MainImage,
			// PanelMessage and the texts.
			buttons(c);
			return c.gameObject;
		}
		#endregion
	}
}
