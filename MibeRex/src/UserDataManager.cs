/*
 * Holds the player's saved progress as a singleton: user currencies, stage clears, boosters and
 * character cards, plus friend data that no method here saves. Awake creates fresh models and then
 * fills four of them from binary files under the persistent data path's user folder. The On*
 * handlers take a client-to-server event record, apply its effect to the in-memory models, and
 * then rewrite only the files whose models they touched. Each file holds one whole model, written
 * through IFileData.WriteTo and read back through ReadFrom. A cloud restore requests four
 * saved-game snapshots, and a counter fires the finish callback after the fourth reply.
 */
using UnityEngine;
using System.IO;
using SA.Common.Pattern;

public class UserDataManager : XCSingletonSeamless<UserDataManager>
{

    /// <summary>
    /// The trailing slash matters because every path here is built by plain string concatenation.
    /// </summary>
    private const string FOLDER_NAME = "user/";
    private const string USER_DATA_NAME = "us.dat";
    private const string STAGE_CLEAR_DATA_NAME = "scd.dat";
    private const string BOOSTER_DATA_NAME = "bd.dat";
    private const string CHARACTER_CARD_DATA_NAME = "ccd.dat";

    /// <summary>
    /// Set only by Init; OpenFileWrite and OpenFileRead build paths from it, so Init must run
    /// before any load or save.
    /// </summary>
    private string DATA_PATH;
    /// <summary>
    /// The number of snapshot replies still outstanding during a cloud restore.
    /// </summary>
    private int fetchCount;

    public UserData UserData { get; private set; }
    public StageClearData StageClearData { get; private set; }
    public UserBoosterData Booster { get; private set; }
    public UserCharacterData CharacterCard { get; private set; }
    public UserFriendData Friend { get; private set; }

    /// <summary>
    /// Init must come first: LoadFromLocal reads into the model instances that Init creates and
    /// uses the DATA_PATH it sets.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Init();

        LoadFromLocal();
    }

    /// <summary>
    /// Replaces every model with a new instance and drops the old state; ClearAll relies on this.
    /// Removing the handler before adding it keeps exactly one subscription even when Init runs
    /// more than once.
    /// </summary>
    public void Init()
    {
        UserData = new UserData();
        StageClearData = new StageClearData();
        Booster = new UserBoosterData();
        CharacterCard = new UserCharacterData();
        Friend = new UserFriendData();

        DATA_PATH = GetDataPath();

        GooglePlaySavedGamesManager.ActionGameSaveLoaded -= OnCloudDataReceivedAction;
        GooglePlaySavedGamesManager.ActionGameSaveLoaded += OnCloudDataReceivedAction;

    }

    /// <summary>
    /// Called every frame; whenever the user data's timer check returns true, the user data file is
    /// rewritten.
    /// </summary>
    private void Update()
    {
        if (UserData.UpdateTimer())
            SaveUserData();
    }

    /// <summary>
    /// Changes memory only, and callers save afterwards. param1 is an amount. For boosters and
    /// characters, param2 is a numeric ID that is mapped to an internal name first. A character
    /// card received as a reward is flagged as new. Reward types not listed here are ignored.
    /// </summary>
    public void AddReward(REWARD_TYPE type, int param1, int param2)
    {
        switch (type)
        {
            case REWARD_TYPE.RT_GOLD:
                UserData.AddGold(param1);
                break;
            case REWARD_TYPE.RT_ESSENCE:
                UserData.AddEssence(param1);
                break;
            case REWARD_TYPE.RT_HEART:
                UserData.AddHeart(param1);
                break;
            case REWARD_TYPE.RT_BOOSTER:
                string boosterName = DataManager.instance.Booster.GetInternalName(param2);
                Booster.AddBooster(boosterName, param1, 0, false);
                break;
            case REWARD_TYPE.RT_CHAR:
                string charIID = DataManager.instance.Character.GetInternalName(param2);
                CharacterCard.AddCharacterInfo(charIID, param1, 1, 0);
                CharacterCardInfo charInfo = CharacterCard.GetCharacterInfo(charIID);
                if (charInfo != null) {
                    charInfo.IsNew = true;
                }
                break;
        }

    }

    /// <summary>
    /// Every listed reward type parses the string as an int; any other type gives 0.
    /// </summary>
    public int ConvertRewardParam1(REWARD_TYPE type, string param)
    {
        switch (type)
        {
            case REWARD_TYPE.RT_GOLD:
            case REWARD_TYPE.RT_ESSENCE:
            case REWARD_TYPE.RT_HEART:
            case REWARD_TYPE.RT_BOOSTER:
            case REWARD_TYPE.RT_CHAR:
                return ParseUtil.ParseInt(param, 0);
        }

        return 0;
    }

    /// <summary>
    /// Turns an internal name into the numeric ID that AddReward later maps back to a name. Types
    /// other than booster and character give 0.
    /// </summary>
    public int ConvertRewardParam2(REWARD_TYPE type, string param)
    {
        switch (type)
        {
            case REWARD_TYPE.RT_BOOSTER:
                return DataManager.instance.Booster.GetBoosterData(param).ID;
            case REWARD_TYPE.RT_CHAR:
                return DataManager.instance.Character.GetCharacterData(param).ID;
        }

        return 0;
    }

    /// <summary>
    /// Each booster used is consumed and stamped with the stage start time, converted from Unix
    /// seconds to ticks. The play cost in gold is deducted and the play is recorded. Character
    /// cards are untouched, so only three files are rewritten.
    /// </summary>
    public void OnStageStart(c2s.StageStart.StageStartInfo start)
    {
        foreach (int boosterID in start.used_booster)
        {
            string boosterName = DataManager.instance.Booster.GetInternalName(boosterID);
            Booster.UseBooster(boosterName, TimeUtil.UnixTimeStampToDateTime(start.start_time).Ticks);
        }

        UserData.UseGold(start.play_gold);
        StageClearData.AddStagePlayInfo(start);

        SaveUserData();
        SaveStageClearData();
        SaveBoosterData();
    }

    /// <summary>
    /// Only normal-type stages cost a heart; other stage types only trigger a save.
    /// </summary>
    public void OnStageStartLocal(c2s.StageStart.StageStartInfo start)
    {
        GameStageData gameStagedata = DataManager.instance.GameStage.GetStageData(start.stage_id);
        if (gameStagedata.Type == GameStageData.STAGE_TYPE.ST_NORMAL)
            UserData.UseHeart(1);

        SaveUserData();
    }

    /// <summary>
    /// The rewards are applied before the clear record is stored. All four files are rewritten
    /// because rewards can change currencies, boosters or character cards.
    /// </summary>
    public void OnStageClear(c2s.StageClear.StageClearInfo clear)
    {
        GameStageData gameStageData = DataManager.instance.GameStage.GetStageData(clear.stage_id);
        StageClearInfo stageClearInfo = StageClearData.GetStageClearInfo(gameStageData.InternalName);
        int oldStar = 0;
        int newStar = clear.star;
        if (stageClearInfo != null)
            oldStar = stageClearInfo.Star;

        foreach (c2s.Reward reward in clear.rewards)
        {
            AddReward((REWARD_TYPE)reward.type, reward.param1, reward.param2);
        }

        foreach (int boosterID in clear.used_booster)
        {
            string boosterName = DataManager.instance.Booster.GetInternalName(boosterID);
            Booster.UseBooster(boosterName, TimeUtil.UnixTimeStampToDateTime(clear.clear_time).Ticks);
        }
        StageClearData.AddStageClearInfo(clear);


        SaveUserData();
        SaveBoosterData();
        SaveStageClearData();
        SaveCharacterCardData();
    }

    /// <summary>
    /// Gives a heart back only while hearts are not full, and saves only in that case.
    /// </summary>
    public void OnStageClearLocal(c2s.StageClear.StageClearInfo clear)
    {
        if (!UserData.IsHeartFull)
        {
            UserData.AddHeart(1);
            SaveUserData();        
        }
    }

    /// <summary>
    /// Boosters used in a failed stage are still consumed, stamped with the failure time.
    /// </summary>
    public void OnStageFail(c2s.StageFail.StageFailInfo fail)
    {
        foreach (int boosterID in fail.used_booster)
        {
            string boosterName = DataManager.instance.Booster.GetInternalName(boosterID);
            Booster.UseBooster(boosterName, TimeUtil.UnixTimeStampToDateTime(fail.fail_time).Ticks);
        }

        SaveUserData();
        SaveBoosterData();
    }

    /// <summary>
    /// The price type decides which currency is charged. Time-priced boosters charge nothing and
    /// pass true to AddBooster. For an unlisted price type nothing is added, but both files are
    /// still rewritten.
    /// </summary>
    public void OnBoosterBuy(c2s.BoosterBuy.BoosterBuyInfo buy)
    {
        BoosterData boosterData = DataManager.instance.Booster.GetBoosterData(buy.booster_id);
        switch (boosterData.PriceType)
        {
            case BoosterData.PRICE_TYPE.BPT_GOLD:
                UserData.UseGold(boosterData.PriceParam);
                Booster.AddBooster(boosterData.InternalName, buy.amount, TimeUtil.UnixTimeStampToDateTime(buy.buy_time).Ticks, false);
                break;
            case BoosterData.PRICE_TYPE.BPT_ESSENCE:
                UserData.UseEssence(boosterData.PriceParam);
                Booster.AddBooster(boosterData.InternalName, buy.amount, TimeUtil.UnixTimeStampToDateTime(buy.buy_time).Ticks, false);
                break;
            case BoosterData.PRICE_TYPE.BPT_TIME:
                Booster.AddBooster(boosterData.InternalName, buy.amount, TimeUtil.UnixTimeStampToDateTime(buy.buy_time).Ticks, true);
                break;
        }

        SaveUserData();
        SaveBoosterData();
    }


    /// <summary>
    /// UseBooster runs once per unit, so amount 3 gives three calls; an amount of 0 or less
    /// consumes nothing.
    /// </summary>
    public void OnBoosterUse(c2s.BoosterUse.BoosterUseInfo info)
    {
        BoosterData boosterData = DataManager.instance.Booster.GetBoosterData(info.booster_id);
        for (int i = 0; i < info.amount; ++i)
        {
            Booster.UseBooster(boosterData.InternalName, TimeUtil.UnixTimeStampToDateTime(info.use_time).Ticks);
        }

        SaveBoosterData();
    }

    public void OnStarBoxReceive(c2s.StarBoxReceive.StarBoxReceiveInfo receive)
    {
        AddReward((REWARD_TYPE)receive.reward.type, receive.reward.param1, receive.reward.param2);

        StageClearData.AddStarBoxInfo(receive);

        SaveUserData();
        SaveStageClearData();
    }

    /// <summary>
    /// A price of 0 marks a free open, which only moves LastTreasureTime forward. For example, a
    /// stored time of 500 ticks and an open at 400 ticks keeps 500. Paid opens deduct from gold,
    /// from essence (for the cash type) or from card mileage. In both cases the rewards are applied
    /// afterwards.
    /// </summary>
    public void OnTreasureOpen(c2s.TreasureOpen.TreasureOpenInfo open)
    {
        if (open.price_param == 0)
        {
            long openTime = TimeUtil.UnixTimeStampToDateTime(open.open_time).Ticks;
            if (openTime > UserDataManager.instance.UserData.LastTreasureTime)
                UserDataManager.instance.UserData.LastTreasureTime = openTime;
        }
        else
        {
            switch ((TreasureBoxData.PriceType_e)open.price_type)
            {
                case TreasureBoxData.PriceType_e.TPT_GOLD:
                    UserData.UseGold(open.price_param);
                    break;
                case TreasureBoxData.PriceType_e.TPT_CASH:
                    UserData.UseEssence(open.price_param);
                    break;
                case TreasureBoxData.PriceType_e.TPT_MILEAGE:
                    UserData.CardMileage -= open.price_param;
                    break;
            }
        }

        foreach (c2s.Reward reward in open.rewards)
        {
            AddReward((REWARD_TYPE)reward.type, reward.param1, reward.param2);
        }

        SaveUserData();
        SaveBoosterData();
        SaveCharacterCardData();
    }

    /// <summary>
    /// Price types other than gold and essence charge nothing. The port is recorded with its open
    /// time and the flag true.
    /// </summary>
    public void OnPortOpen(c2s.PortOpen.PortOpenInfo open)
    {
        if (open.price_type == (int)CommonConstants.PriceType_e.PT_GOLD)
            UserData.UseGold(open.price_param);
        else if (open.price_type == (int)CommonConstants.PriceType_e.PT_ESSENCE)
            UserData.UseEssence(open.price_param);

        string portName = DataManager.instance.Port.GetInternalName(open.port_id);
        StageClearData.AddPortInfo(portName, TimeUtil.UnixTimeStampToDateTime(open.open_time).Ticks, true);

        SaveUserData();
        SaveStageClearData();
    }
    public void OnCharacterEquip(c2s.CharacterEquip.CharacterEquipInfo equip)
    {
        UserData.EquippedCard = equip.char_id;

        SaveUserData();
    }

    /// <summary>
    /// A card with no entry is first created with 0 cards at level 1. The level never goes down: a
    /// new_level of 3 against a stored 5 keeps 5. The used cards and gold are deducted as given.
    /// </summary>
    public void OnCharacterLevelUp(c2s.CharacterLevelUp.CharacterLevelUpInfo levelup)
    {
        string internalName = DataManager.instance.Character.GetInternalName(levelup.char_id);
        CharacterCardInfo info = CharacterCard.GetCharacterInfo(internalName);
        if (info == null)
        {
            CharacterCard.AddCharacterInfo(internalName, 0, 1, 0);
            info = CharacterCard.GetCharacterInfo(internalName);
        }

        info.Level = Mathf.Max(levelup.new_level, info.Level);
		info.Num -= levelup.used_card;
        UserData.UseGold(levelup.used_gold);

        SaveUserData();
        SaveCharacterCardData();
    }

    /// <summary>
    /// Creates a missing card entry the same way as level-up. The cards used are subtracted, and
    /// the mileage they grant is added to the user data.
    /// </summary>
    public void OnCharacterConvert(c2s.CharacterConvert.CharacterConvertInfo convert)
    {
        string internalName = DataManager.instance.Character.GetInternalName(convert.char_id);
        CharacterCardInfo info = CharacterCard.GetCharacterInfo(internalName);
        if (info == null)
        {
            CharacterCard.AddCharacterInfo(internalName, 0, 1, 0);
            info = CharacterCard.GetCharacterInfo(internalName);
        }

		info.Num -= convert.used_card;
        UserData.CardMileage += convert.add_mileage;

        SaveUserData();
        SaveCharacterCardData();
    }

    /// <summary>
    /// Both checks run before both files are rewritten.
    /// </summary>
    public void CheckNewOpenData()
    {
        StageClearData.CheckNewOpenPort();
        Booster.CheckNewOpenBooster();

        SaveStageClearData();
        SaveBoosterData();
    }

    /// <summary>
    /// A null stage is closed. Otherwise every condition must hold, so a stage with no conditions
    /// is open. A stage-clear condition needs a clear record under its Param. A port condition
    /// needs a port record under its Param that has Passed set. Unlisted condition types are
    /// ignored.
    /// </summary>
    public bool IsStageOpen(GameStageData stageData)
    {
        if (stageData == null)
            return false;

        bool isOpen = true;
        foreach (GameStageData.OpenCondition condition in stageData.OpenConditions)
        {
            switch (condition.Type)
            {
                case GameStageData.OpenCondition.TYPE.SOC_STAGE_CLEAR:
                    if (StageClearData.GetStageClearInfo(condition.Param) == null)
                        isOpen = false;
                    break;
                case GameStageData.OpenCondition.TYPE.SOC_PORT_OPEN:
                    PortInfo info = StageClearData.GetPortInfo(condition.Param);
                    if (info == null)
                        isOpen = false;
                    else if (!info.Passed)
                        isOpen = false;
                    break;
            }
        }

        return isOpen;
    }

    /// <summary>
    /// Returns null when no clear record exists. Otherwise it returns the stage after the last
    /// cleared one if that stage is open, or else the last cleared stage itself.
    /// </summary>
    public GameStageData GetLastOpenedStage()
    {
        StageClearInfo lastStageClearInfo = StageClearData.GetLastStageClearInfo(null);

        if (lastStageClearInfo == null)
            return null;

        if (UserDataManager.instance.IsStageOpen(lastStageClearInfo.GameStageData.NextStage))
            return lastStageClearInfo.GameStageData.NextStage;

        return lastStageClearInfo.GameStageData;
    }

    /// <summary>
    /// Static, so DeleteAllFiles can use it without Init; the result ends in a slash.
    /// </summary>
    public static string GetDataPath()
    {
        return Application.persistentDataPath + "/";
    }

    /// <summary>
    /// Removes only the four files; the in-memory models keep their state until Init runs.
    /// </summary>
    public static void DeleteAllFiles()
    {
        File.Delete(GetDataPath() + FOLDER_NAME + USER_DATA_NAME);
        File.Delete(GetDataPath() + FOLDER_NAME + STAGE_CLEAR_DATA_NAME);
        File.Delete(GetDataPath() + FOLDER_NAME + BOOSTER_DATA_NAME);
        File.Delete(GetDataPath() + FOLDER_NAME + CHARACTER_CARD_DATA_NAME);
    }

    public void SaveAll()
    {
        SaveUserData();
        SaveStageClearData();
        SaveBoosterData();
        SaveCharacterCardData();
    }

    /// <summary>
    /// Resets every model, then overwrites all four files with the empty state.
    /// </summary>
    public void ClearAll()
    {
        Init();
        SaveAll();
    }

    public void SaveUserData()
    {
        SaveData(USER_DATA_NAME, UserData);
    }

    public void SaveStageClearData()
    {
        SaveData(STAGE_CLEAR_DATA_NAME, StageClearData);
    }

    public void SaveBoosterData()
    {
        SaveData(BOOSTER_DATA_NAME, Booster);
    }

    public void SaveCharacterCardData()
    {
        SaveData(CHARACTER_CARD_DATA_NAME, CharacterCard);
    }

    /// <summary>
    /// Reads into the existing instances without clearing them first; a model whose file is missing
    /// stays as it was.
    /// </summary>
    public void LoadFromLocal()
    {
        LoadData(USER_DATA_NAME, UserData);
        LoadData(STAGE_CLEAR_DATA_NAME, StageClearData);
        LoadData(BOOSTER_DATA_NAME, Booster);
        LoadData(CHARACTER_CARD_DATA_NAME, CharacterCard);
    }

    /// <summary>
    /// A null reader means the file does not exist, and the model is left unchanged.
    /// </summary>
    private void LoadData(string fileName, IFileData data)
    {
        BinaryReader reader = OpenFileRead(fileName);
        if (reader != null)
        {
            data.ReadFrom(reader);
            CloseFileRead(reader);
        }
    }

    /// <summary>
    /// Stored so that the snapshot callback can report completion; it is cleared after it fires
    /// once.
    /// </summary>
    NetworkManager.LoadAllFinishedEvent m_loadAllFinishEvent;
    /// <summary>
    /// Snapshots are requested only when not logged into Firebase; fetchCount is set to 4 to match
    /// the four requests. When logged in, the callback gets false at once.
    /// </summary>
    public void LoadAllFromiCloud(NetworkManager.LoadAllFinishedEvent ev) {
        m_loadAllFinishEvent = ev;

        if (!FirebaseManager.instance.IsLoggedIn) {
            fetchCount = 4;
            Singleton<GooglePlaySavedGamesManager>.instance.LoadSpanshotByName(USER_DATA_NAME);
            Singleton<GooglePlaySavedGamesManager>.instance.LoadSpanshotByName(STAGE_CLEAR_DATA_NAME);
            Singleton<GooglePlaySavedGamesManager>.instance.LoadSpanshotByName(BOOSTER_DATA_NAME);
            Singleton<GooglePlaySavedGamesManager>.instance.LoadSpanshotByName(CHARACTER_CARD_DATA_NAME);
        } else if (m_loadAllFinishEvent != null){
            m_loadAllFinishEvent(false);
            m_loadAllFinishEvent = null;
        }
    }

    /// <summary>
    /// The snapshot title chooses the model. Stage-clear, booster and card data are cleared before
    /// reading, while user data is read over its current values. The counter drops even on a failed
    /// reply or an unknown title, so the callback fires with true after four replies, whatever
    /// their results.
    /// </summary>
    private void OnCloudDataReceivedAction(GP_SpanshotLoadResult data) {
        if (data.IsSucceeded) {
            if (data.Snapshot.meta.Title.Equals(USER_DATA_NAME)) {
                LoadiCloudData(data.Snapshot.bytes, UserData);
            } else if (data.Snapshot.meta.Title.Equals(STAGE_CLEAR_DATA_NAME)) {
                StageClearData.Clear();
                LoadiCloudData(data.Snapshot.bytes, StageClearData);
            } else if (data.Snapshot.meta.Title.Equals(BOOSTER_DATA_NAME)) {
                Booster.boosterInfos.Clear();
                LoadiCloudData(data.Snapshot.bytes, Booster);
            } else if (data.Snapshot.meta.Title.Equals(CHARACTER_CARD_DATA_NAME)) {
                CharacterCard.Clear();
                LoadiCloudData(data.Snapshot.bytes, CharacterCard);
            }

        }
        fetchCount--;
        if (fetchCount == 0 && m_loadAllFinishEvent != null) {
            m_loadAllFinishEvent(true);
            m_loadAllFinishEvent = null;
        }
    }

    /// <summary>
    /// Wraps the snapshot bytes in a memory stream so that the same ReadFrom used for files can
    /// parse them.
    /// </summary>
    private void LoadiCloudData(byte[] bytes, IFileData data) {
        MemoryStream stream = new MemoryStream(bytes);
        BinaryReader reader = new BinaryReader(stream);

        if (reader != null) {
            data.ReadFrom(reader);
            CloseFileRead(reader);
        }
    }

    /// <summary>
    /// Before writing, the account ID is set to the Firebase UID when logged into Firebase, emptied
    /// when logged into neither service, and left unchanged when only the social login is active.
    /// </summary>
    private void SaveData(string fileName, IFileData data)
    {
		if (FirebaseManager.instance.IsLoggedIn) {
			PlayerPrefsData.SaveDataFirebaseAccountID = FirebaseManager.instance.FirebaseUserUID;
		} else if (!SocialManager.instance.IsLoggedIn) {
            PlayerPrefsData.SaveDataFirebaseAccountID = string.Empty; 
        }

        BinaryWriter writer = OpenFileWrite(fileName);
        data.WriteTo(writer);
        CloseFileWrite(writer);
    }

    /// <summary>
    /// Copies in 16 KB chunks until Read returns 0, then returns everything collected.
    /// </summary>
    private byte[] StreamToByteArray(Stream stream)
    {
        byte[] buffer = new byte[16 * 1024];
        using (MemoryStream ms = new MemoryStream())
        {
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                ms.Write(buffer, 0, read);
            }
            return ms.ToArray();
        }
    }


    /// <summary>
    /// Creates the user folder when it is missing, then opens the target file for writing.
    /// </summary>
    protected BinaryWriter OpenFileWrite(string fileName)
    {
        if (!Directory.Exists(DATA_PATH + FOLDER_NAME))
        {
            Directory.CreateDirectory(DATA_PATH + FOLDER_NAME);
        }

        FileStream stream = File.OpenWrite(DATA_PATH + FOLDER_NAME + fileName);
        
        return new BinaryWriter(stream);
    }

    /// <summary>
    /// Returns null when the file is absent, which LoadData treats as "nothing saved"; the folder
    /// is created even on reads.
    /// </summary>
    protected BinaryReader OpenFileRead(string fileName)
    {
        if (!Directory.Exists(DATA_PATH + FOLDER_NAME))
        {
            Directory.CreateDirectory(DATA_PATH + FOLDER_NAME);
        }

        if (!File.Exists(DATA_PATH + FOLDER_NAME + fileName))
            return null;

        FileStream stream = File.OpenRead(DATA_PATH + FOLDER_NAME + fileName);

        return new BinaryReader(stream);
    }

    /// <summary>
    /// Closes the underlying file stream, then the writer.
    /// </summary>
    protected void CloseFileWrite(BinaryWriter writer)
    {
        writer.BaseStream.Close();
        writer.Close();
    }

    /// <summary>
    /// Closes the underlying stream, then the reader; the cloud path closes its memory stream
    /// through this too.
    /// </summary>
    protected void CloseFileRead(BinaryReader reader)
    {
        reader.BaseStream.Close();
        reader.Close();
    }
}
