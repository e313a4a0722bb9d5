/*
 * Lazily creates one shared instance that reads every game data table from JSON text assets under
 * a Resources folder. On first access it settles a language code, loads the localized strings for
 * it, and then runs the table loaders in array order. Each loader builds a manager object and
 * exposes it through a read-only property. s_instance is assigned before any loading starts, so
 * code that reaches DataManager.instance during loading gets the same, partly filled object rather
 * than a new one.
 */
using System.Collections;
using UnityEngine;

// DataManager - Loading And Providing All GameData

public class DataManager
{
    public const string COMMON_DATA_FILENAME            = "CommonData";

    public const string STAGE_DATA_FILENAME             = "StageData";
    public const string THEME_DATA_FILENAME             = "ThemeData";
    public const string BOOSTER_DATA_FILENAME           = "BoosterData";
    public const string STARBOX_DATA_FILENAME           = "StarBoxData";
    public const string PORT_DATA_FILENAME              = "PortData";

    public const string TREASURE_BOX_DATA_FILENAME      = "TreasureBoxData";
    public const string TREASURE_REWARD_DATA_FILENAME   = "TreasureRewardData";

    public const string CASH_SHOP_DATA_FILENAME         = "CashShopData";
    public const string GOLD_SHOP_DATA_FILENAME         = "GoldShopData";

    public const string CHARACTER_DATA_FILENAME         = "CharacterData";
    public const string CHARACTER_LEVEL_DATA_FILENAME   = "CharacterLevelData";


    public const string STRING_DATA_FILENAME            = "String_";
    public const string COUPON_DATA_FILENAME            = "CouponData";
    


    private static DataManager s_instance;

    /// <summary>
    /// The language is settled before Load runs, because LoadStringData must succeed for the chosen
    /// code before the other tables are read.
    /// </summary>
    public static DataManager instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new DataManager();

                
                string lang = PlayerPrefsData.DeviceLanguage;
                // A stored "jp" is rewritten to "ja" and saved back, so later launches read "ja"
                // directly.
                if (lang == "jp")
                {
                    lang = "ja";
                    PlayerPrefsData.DeviceLanguage = lang;
                }

                // The system language is consulted only when no code is stored. Any system
                // language not listed below stays "en".
                if (string.IsNullOrEmpty(lang))
                {
                    lang = "en";

                    if (Application.systemLanguage == SystemLanguage.Korean)
                    {
                        lang = "ko";
                    }
                    else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
                    {
                        lang = "zh-rTW";
                    }
                    else if (Application.systemLanguage == SystemLanguage.Japanese)
                    {
                        lang = "ja";
                    }
                    else if (Application.systemLanguage == SystemLanguage.English)
                    {
                        lang = "en";
                    }
                    else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
                    {
                        lang = "zh-rCN";
                    }
                    else if (Application.systemLanguage == SystemLanguage.German)
                    {
                        lang = "de";
                    }
                    else if (Application.systemLanguage == SystemLanguage.Italian)
                    {
                        lang = "it";
                    }
                    else if (Application.systemLanguage == SystemLanguage.Spanish)
                    {
                        lang = "es";
                    }
                    else if (Application.systemLanguage == SystemLanguage.Portuguese)
                    {
                        lang = "pt";
                    }
                    else if (Application.systemLanguage == SystemLanguage.Turkish)
                    {
                        lang = "tr";
                    }
                    else if (Application.systemLanguage == SystemLanguage.Russian)
                    {
                        lang = "ru";
                    }
                    else if (Application.systemLanguage == SystemLanguage.Indonesian)
                    {
                        lang = "in";
                    }
                    else if (Application.systemLanguage == SystemLanguage.Vietnamese)
                    {
                        lang = "vi";
                    }
                    else if (Application.systemLanguage == SystemLanguage.Thai)
                    {
                        lang = "th";
                    }
                }

                // LoadStringData also writes lang into PlayerPrefsData, so a code derived from the
                // system language is remembered for later launches.
                s_instance.LoadStringData(lang);
                s_instance.Load();
            }

            return s_instance;
        }
    }

    private string DATA_PATH;

    public DataManager()
    {
        // This is a Resources-relative folder prefix. File names are appended to it without an
        // extension.
        DATA_PATH = "MibeRex/GameData/";

        // The array length must match the number of entries, and the entries run in this order.
        // Common data is first, and coupons are last.
        m_loadActions = new System.Action[13]
            {   
                LoadCommonData,

                LoadStageData,
                LoadThemeData,
                LoadBoosterData,
                LoadStarBoxData,
                LoadPortData,
                LoadTreasureBoxData,
                LoadTreasureRewardData,
                LoadCashShopData,
                LoadGoldShopData,
                LoadCharacterData,
                LoadCharacterLevelData,
                LoadCouponData
            };
    }

    private System.Action[] m_loadActions;
    /// <summary>
    /// Calling Load again re-reads every table and replaces each manager property.
    /// </summary>
    public void Load()
    {
        // Load All Datas
        foreach (System.Action action in m_loadActions)
        {
            action();
        }
    }

    /// <summary>
    /// Resources.Load returns null for a missing asset, and reading .text on that null throws.
    /// </summary>
    private string ReadFileData(string fileName)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(DATA_PATH + fileName);
        return textAsset.text;
    }

    /// <summary>
    /// Most managers expect the parsed Hashtable to hold a "root" array. CommonData instead reads
    /// its fields from the top level.
    /// </summary>
    private Hashtable ReadJsonFileData(string fileName)
    {
        return JsonManager.ReadJsonString(ReadFileData(fileName));
    }

    public CommonData Common { get; private set; }
    private void LoadCommonData()
    {
        Common = new CommonData(ReadJsonFileData(COMMON_DATA_FILENAME));
    }

    public GameStageDataManager GameStage { get; private set; }
    private void LoadStageData()
    {
        GameStage = new GameStageDataManager(ReadJsonFileData(STAGE_DATA_FILENAME));
    }

    public GameThemeDataManager GameTheme { get; private set; }
    private void LoadThemeData()
    {
        GameTheme = new GameThemeDataManager(ReadJsonFileData(THEME_DATA_FILENAME));
    }

    public BoosterDataManager Booster { get; private set; }
    private void LoadBoosterData()
    {
        Booster = new BoosterDataManager(ReadJsonFileData(BOOSTER_DATA_FILENAME));
    }

    public StarBoxDataManager StarBox { get; private set; }
    private void LoadStarBoxData()
    {
        StarBox = new StarBoxDataManager(ReadJsonFileData(STARBOX_DATA_FILENAME));
    }
    
    public PortDataManager Port { get; private set; }
    private void LoadPortData()
    {
        Port = new PortDataManager(ReadJsonFileData(PORT_DATA_FILENAME));
    }

    public TreasureBoxDataManager TreasureBox { get; private set; }
    private void LoadTreasureBoxData()
    {
        TreasureBox = new TreasureBoxDataManager(ReadJsonFileData(TREASURE_BOX_DATA_FILENAME));
    }

    public TreasureRewardDataManager TreasureReward { get; private set; }
    private void LoadTreasureRewardData()
    {
        TreasureReward = new TreasureRewardDataManager(ReadJsonFileData(TREASURE_REWARD_DATA_FILENAME));
    }

    public CashShopDataManager CashShop { get; private set; }
    private void LoadCashShopData()
    {
        CashShop = new CashShopDataManager(ReadJsonFileData(CASH_SHOP_DATA_FILENAME));
    }

    public GoldShopDataManager GoldShop { get; private set; }
    private void LoadGoldShopData()
    {
        GoldShop = new GoldShopDataManager(ReadJsonFileData(GOLD_SHOP_DATA_FILENAME));
    }

    public CharacterDataManager Character { get; private set; }
    private void LoadCharacterData()
    {
        Character = new CharacterDataManager(ReadJsonFileData(CHARACTER_DATA_FILENAME));
    }

    public CharacterLevelData CharacterLevel { get; private set; }
    private void LoadCharacterLevelData()
    {
        CharacterLevel = new CharacterLevelData(ReadJsonFileData(CHARACTER_LEVEL_DATA_FILENAME));
    }
    
    //===================================================================

    public StringData String { get; private set; }
    /// <summary>
    /// Mirrors the code passed to the latest LoadStringData call.
    /// </summary>
    public string LanguageCode;

    /// <summary>
    /// Can be called after startup to switch language. It persists the code and replaces String
    /// with the table from "String_" plus the code, for example "String_ko" for "ko".
    /// </summary>
    public void LoadStringData(string languageCode)
    {
        PlayerPrefsData.DeviceLanguage = languageCode;

        LanguageCode = languageCode;        
        String = new StringData(ReadJsonFileData(STRING_DATA_FILENAME + languageCode), languageCode);
    }
    //===================================================================
    public CouponDataManager CouponData { get; private set; }
    /// <summary>
    /// Runs last in m_loadActions.
    /// </summary>
    private void LoadCouponData()
    {
        CouponData = new CouponDataManager(ReadJsonFileData(COUPON_DATA_FILENAME));
    }
}
