/*
 * Keeps theme and skin state in static fields. Day/night mode and a skin index per board shape
 * persist in PlayerPrefs, while the current skin's sprites come from Resources. Start counts the
 * available square and hex skins by probing each skin's first sprite, then InitCurrentSkin loads
 * the tile sprites and two background sprites for both shapes. GetTileObject and GetTileBgrObject
 * then fill a SpriteRenderer from those arrays, choosing hex or square by GameData.isHex and
 * tinting a first sprite when a dedicated sprite is absent. The static methods read gameData and
 * these arrays, which Start sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThemeModeController : MonoBehaviour {

	static string keyIsDayMode = "key_is_day_mode";
	static string keySkinIndex = "key_skin_index";
    static string keySkinIndexHex = "key_skin_index_hex";
    static string folderNameHex = "Skin Shape/Hex/";
	static string folderName = "Skin Shape/1010/";
	/// <summary>
	/// Start sets these counts. The index clamps compare against them, so before Start any stored
	/// index of 0 or more resolves to 0.
	/// </summary>
	static int nSkinSquare = 0, nSkinHex = 0;
	public static SkinData currentSkin;
	/// <summary>
	/// One white entry by default, indexed by shapeIndex in GetTileObject.
	/// </summary>
	public static UnityEngine.Color[] tileColors = {Color.white};

    public static UnityEngine.Color[] tileColorsDCNight = { Color.white };
    public static UnityEngine.Color[] tileColorsDCDay = { Color.white };

    static Sprite[] listSpriteSquare, listSpriteBgrSquare, listSpriteHex, listSpriteBgrHex;
    static GameData gameData;
	void Start () {
		gameData = GameData.GetSharedGamedata ();
		// Palettes are replaced only when CHANGE_SKIN is set: nine tile colours, plus three each
		// for DoubleCross at night and by day.
		if (VersionConfig.CHANGE_SKIN) {
			tileColors = new Color[]{
				Utilities.hexToColor ("29d5b1"), 
				Utilities.hexToColor ("48bee1"), 
				Utilities.hexToColor ("e36459"), 
				Utilities.hexToColor ("92dc61"),
				Utilities.hexToColor ("ee6983"), 
				Utilities.hexToColor ("44cb89"), 
				Utilities.hexToColor ("f49554"), 
				Utilities.hexToColor ("ffc651"), 
				Utilities.hexToColor ("7b8ed2"), 
				}; 


            tileColorsDCNight = new Color[] {
                Utilities.hexToColor("94C5F1"),
                Utilities.hexToColor("2E6FAD"),
                Utilities.hexToColor("FFFFFF"),
            };

            tileColorsDCDay = new Color[] {
                Utilities.hexToColor("94C5F1"),
                Utilities.hexToColor("2E6FAD"),
                Utilities.hexToColor("244166"),
            };
		}

		// Stops at the first missing "<index>_0" sprite, so skins must be numbered contiguously
		// from 0. For example, if skins 0, 1 and 2 exist and 3 is missing, the count is 3 even if
		// skin 4 exists. At most 10 skins are counted.
		for (int i = 0; i < 10; i++) {
			string url = folderName + i + "_0";
			Sprite sp = Resources.Load<Sprite> (url);
			if (sp == null)
				break;
			nSkinSquare++;
		}

        for (int i = 0; i < 10; i++)
        {
            string url = folderNameHex + i + "_0";
            Sprite sp = Resources.Load<Sprite>(url);
            if (sp == null)
                break;
            nSkinHex++;
        }

		InitCurrentSkin ();
	}	

    public static bool IsDayMode() {
		if (!VersionConfig.CHANGE_SKIN)
			return false;
        // PlayerPrefs.GetInt returns 0 for a missing key, so night is the default.
        return PlayerPrefs.GetInt(keyIsDayMode) == 1;
    }

    public static void ToggleIsDayMode()
    {
        bool isDayMode = PlayerPrefs.GetInt(keyIsDayMode) == 1;
        isDayMode = !isDayMode;
        PlayerPrefs.SetInt(keyIsDayMode, isDayMode ? 1 : 0);
    }


	public static int CurrentSkinIndex(){
		// DoubleCross mode, and builds without skin switching, always use square skin 0.
		if (GameController.gameMode == GameController.GameMode.DoubleCross || !VersionConfig.CHANGE_SKIN)
			return 0;
		int index = PlayerPrefs.GetInt(keySkinIndex);
		// An out-of-range stored index falls back to 0 without rewriting the pref. For example, a
		// stored 5 with 3 skins returns 0.
		if (index > nSkinSquare - 1)
			return 0;
		return index;
	}

    public static int CurrentSkinIndexHex()
    {
        int index = PlayerPrefs.GetInt(keySkinIndexHex);
        if (index > nSkinHex - 1)
            return 0;
        return index;
    }

    static int GetCurrentSkinIndex()
    {
        if (gameData.isHex)
            return CurrentSkinIndexHex();
        return CurrentSkinIndex();
    }

	/// <summary>
	/// Wraps around. With 3 skins at index 2, the next index 3 exceeds 2, so 0 is stored.
	/// </summary>
	public static void ToNextSkin(){
        UpdateToSkinIndex(GetCurrentSkinIndex() + 1);
	}

	public static void UpdateToSkinIndex(int index){
        if (gameData.isHex)
        {
            int value = index;
            if (index > nSkinHex - 1)
                value = 0;
            PlayerPrefs.SetInt(keySkinIndexHex, value);
        }
        else
        {
            int value = index;
            if (index > nSkinSquare - 1)
                value = 0;
            PlayerPrefs.SetInt(keySkinIndex, value);
        }
		InitCurrentSkin ();
	}
		
	public static void InitCurrentSkin(){
        // Without CHANGE_SKIN, sprites load only on the first call. With it, every call reloads
        // both shapes.
        if ((listSpriteSquare != null || listSpriteHex != null)  && !VersionConfig.CHANGE_SKIN)
            return;

        string key;
        string url = folderName + ThemeModeController.CurrentSkinIndex();
        List<Sprite> list = new List<Sprite>();
        // Tile sprites are named "<folder><skin>_<i>" and are read contiguously from 0, up to 10
        // of them.
        for (int i = 0; i < 10; i++)
        {
            key = url + "_" + i;
            Sprite sp = Resources.Load<Sprite>(key);
            if (sp == null)
                break;
            list.Add(sp);
        }
        listSpriteSquare = list.ToArray();

        // Slot 0 holds the night background and slot 1 the day background, matching the id in
        // GetTileBgrObject. A slot whose sprite is missing stays null, which triggers the tinted
        // fallback there.
        listSpriteBgrSquare = new Sprite[2];
        for (int i = 0; i < listSpriteBgrSquare.Length; i++)
        {
            key = url + "_theme_" + i;
            listSpriteBgrSquare[i] = Resources.Load<Sprite>(key);
        }


        url = folderNameHex + ThemeModeController.CurrentSkinIndexHex();
        list = new List<Sprite>();
        for (int i = 0; i < 10; i++)
        {
            key = url + "_" + i;
            Sprite sp = Resources.Load<Sprite>(key);
            if (sp == null)
                break;
            list.Add(sp);
        }
        listSpriteHex = list.ToArray();

        listSpriteBgrHex = new Sprite[2];
        for (int i = 0; i < listSpriteBgrHex.Length; i++)
        {
            key = url + "_theme_" + i;
            listSpriteBgrHex[i] = Resources.Load<Sprite>(key);
        }
    }


    #region Controller Theme mode
    public static bool ToogleThemeMode() {
        ToggleIsDayMode();
        UpdateThemMode();
        return IsDayMode();
    }

    public static void UpdateThemMode() {
        UpdateThemMode(IsDayMode());
    }

    public static void UpdateThemMode(bool isDay) {
        if (isDay)
            Camera.main.backgroundColor = Color.white;
        else
            Camera.main.backgroundColor = Utilities.getColorFromRGB(35, 35, 35);
    }
    #endregion


    public static void GetTileBgrObject(GameObject tileBgrObj)
    {
        GetTileBgrObject (tileBgrObj, IsDayMode ());
	}

    public static void GetTileBgrObject(GameObject tileBgrObj, bool isDay)
    {
        int id = isDay ? 1 : 0;
        SpriteRenderer sp = tileBgrObj.GetComponent<SpriteRenderer>();

        Sprite[] listSpriteBgr = listSpriteBgrSquare, listSprite = listSpriteSquare;
        if (gameData.isHex)
        {
            listSpriteBgr = listSpriteBgrHex;
            listSprite = listSpriteHex;
        }

        // The fallback draws the shape's first tile sprite tinted with GetBgrColor for the same
        // mode.
        if (listSpriteBgr[id] != null)
        {
            sp.sprite = listSpriteBgr[id];
            sp.color = Color.white;
        }
        else
        {
            sp.sprite = listSprite[0];
            sp.color = ThemeModeController.GetBgrColor(isDay);
        }
    }

    public static void GetTileObject(GameObject tileObj, int shapeIndex)
    {
        SpriteRenderer sp = tileObj.GetComponent<SpriteRenderer>();

        Sprite[] listSprite = listSpriteSquare;
        if (gameData.isHex)
            listSprite = listSpriteHex;

        Color[] colors = tileColors;
        // The DoubleCross palettes apply only on the square board.
        if (!gameData.isHex && GameController.gameMode == GameController.GameMode.DoubleCross)
        {
            colors = IsDayMode() ? tileColorsDCDay : tileColorsDCNight;
        }

		// A skin with a single sprite tints it with colors[0] for shape 0. If shapeIndex is 3 and
		// there is one sprite, the else branch draws sprite 0 tinted with colors[3]. Skins with a
		// sprite per shape draw that sprite untinted.
		if (shapeIndex < listSprite.Length && listSprite[shapeIndex])
        {
			sp.sprite = listSprite[shapeIndex];
			sp.color = shapeIndex == 0 && listSprite.Length == 1 ? colors[shapeIndex] : Color.white;
        }
        else
        {
			sp.sprite = listSprite[0];
			sp.color = colors[shapeIndex];
        }
	}

	public static Color GetBgrColor(bool isDay){
		if (isDay)
			return Utilities.hexToColor ("#DADADA");
		return Utilities.hexToColor ("#444444");
	}

	void Update () {
		
	}

    void Awake()
    {
        // Keeps this component across scene loads. The static fields it sets persist regardless.
        DontDestroyOnLoad(this);
    }

}
