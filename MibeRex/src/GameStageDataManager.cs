/*
 * Loads stage rows from a "root" array into a map keyed by the hash of InternalName and a map from
 * ID to InternalName. Each stage parses optional lists (open conditions, boosters, clear, star and
 * first-clear rewards) into arrays that are empty when the key is missing or is not a list. The
 * next stage is resolved lazily through DataManager.instance and cached. Star thresholds in
 * StarRewards drive star counting, newly earned rewards and per-star scores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameStageDataManager
{
    private Dictionary<int, GameStageData> m_data = new Dictionary<int, GameStageData>();
    // ID to InternalName
    private Dictionary<int, string> m_idToInternalName = new Dictionary<int, string>();

    public GameStageDataManager(Hashtable jsonHash)
    {
        ArrayList list = jsonHash["root"] as ArrayList;
        foreach (Hashtable t in list)
        {
            GameStageData data = new GameStageData(t);
            try
            {
                // A null InternalName or a duplicate key or ID throws here; the row is logged and
                // skipped. When only the ID is a duplicate, the stage stays reachable by name.
                m_data.Add(data.InternalName.GetHashCode(), data);
                m_idToInternalName.Add(data.ID, data.InternalName);
            }
            catch(System.Exception e)
            {
                Debug.LogError("GameStageData Error : " + data.InternalName + "\n" + e.ToString());
            }
        }
    }

    public string GetInternalName(int id)
    {
        string value;
        if (m_idToInternalName.TryGetValue(id, out value))
            return value;
        else
            return string.Empty;
    }

    /// <summary>
    /// An unknown ID becomes string.Empty, which the string overload looks up like any other name.
    /// </summary>
    public GameStageData GetStageData(int stageId)
    {
        return GetStageData(GetInternalName(stageId));
    }

    /// <summary>
    /// A null stageName throws on GetHashCode. A name that is not found logs a warning and returns
    /// null.
    /// </summary>
    public GameStageData GetStageData(string stageName)
    {
        GameStageData stageData;
        if (m_data.TryGetValue(stageName.GetHashCode(), out stageData))
        {
            return stageData;
        }

        Debug.LogWarning("GameStageData Missing : " + stageName);
        return null;
    }
}


[System.Serializable]
public class GameStageData
{
    protected int m_id;
    protected string m_internalName;
    protected string m_theme;

    protected string m_fieldIconName;

    protected string m_uiName;
    protected string m_uiDescription;

    /// <summary>
    /// Cast directly from the row's integer "Type": 0 is normal and 1 is bonus.
    /// </summary>
    public enum STAGE_TYPE
    {
        ST_NORMAL,
        ST_BONUS,
    }    

    protected STAGE_TYPE m_type;
    protected string m_stageDataName;
    protected string m_nextStageName;

    /// <summary>
    /// A typed requirement with one string parameter; this class does not interpret the parameter.
    /// </summary>
    public class OpenCondition
    {
        public enum TYPE
        {
            SOC_STAGE_CLEAR     = 0,
            SOC_PORT_OPEN       = 1
        }

        protected TYPE m_type;
        protected string m_param;

        public OpenCondition(Hashtable table)
        {
            m_type = (TYPE)ParseUtil.ConvertInt(table["Type"]);
            m_param = table["Param"] as string;
        }

        public TYPE Type { get { return m_type; } }
        public string Param { get { return m_param; } }
    }

    /// <summary>
    /// Caches the stage resolved from m_nextStageName; it stays null until NextStage finds the
    /// stage.
    /// </summary>
    protected GameStageData m_nextStage;
    protected MibeRex.GAME_CLEAR_CONDITION m_clearType;
    protected OpenCondition[] m_openConditions;

    protected string m_iconName;
    protected string[] m_readyBoosterNames;
    protected string[] m_playBoosterNames;
    
    protected int m_playableNum;
    protected int m_playGold;

    public class ClearReward
    {
        protected REWARD_TYPE m_type;
        protected string m_param1;
        protected string m_param2;

        public ClearReward(Hashtable table)
        {
            m_type = (REWARD_TYPE)ParseUtil.ConvertInt(table["Type"]);
            m_param1 = table["Param1"] as string;
            m_param2 = table["Param2"] as string;
        }

        public REWARD_TYPE Type { get { return m_type; } }
        public string Param1 { get { return m_param1; } }
        public string Param2 { get { return m_param2; } }
    }

    protected ClearReward[] m_clearRewards;

    /// <summary>
    /// A reward tied to a score threshold. Its position in the array is its star number minus one.
    /// </summary>
    [System.Serializable]
    public class StarReward
    {
        protected int m_score;
        protected REWARD_TYPE m_type;
        protected string m_param1;
        protected string m_param2;

        public StarReward(Hashtable table)
        {
            m_score = ParseUtil.ConvertInt(table["Score"]);
            m_type = (REWARD_TYPE)ParseUtil.ConvertInt(table["Type"]);
            m_param1 = table["Param1"] as string;
            m_param2 = table["Param2"] as string;
        }

        public int Score { get { return m_score; } }
        public REWARD_TYPE Type { get { return m_type; } }
        public string Param1 { get { return m_param1; } }
        public string Param2 { get { return m_param2; } }
    }

    protected StarReward[] m_starRewards;

    [System.Serializable]
    public class FirstClearReward
    {
        protected REWARD_TYPE m_type;
        protected string m_param1;
        protected string m_param2;

        public FirstClearReward(Hashtable table)
        {
            m_type = (REWARD_TYPE)ParseUtil.ConvertInt(table["Type"]);
            m_param1 = table["Param1"] as string;
            m_param2 = table["Param2"] as string;
        }

        public REWARD_TYPE Type { get { return m_type; } }
        public string Param1 { get { return m_param1; } }
        public string Param2 { get { return m_param2; } }
    }
    
    protected FirstClearReward[] m_firstClearRewards;


    /// <summary>
    /// Every list-valued field is assigned an array, empty when its key is missing or not a list,
    /// so no array property returns null.
    /// </summary>
    public GameStageData(Hashtable table)
    {
        m_id = ParseUtil.ConvertInt(table["ID"]);
        m_theme = table["Theme"] as string;
        m_fieldIconName = table["FieldIconName"] as string;
        m_internalName = table["InternalName"] as string;
        m_uiName = table["UIName"] as string;
        m_uiDescription = table["UIDescription"] as string;
        m_type = (STAGE_TYPE)ParseUtil.ConvertInt(table["Type"]);
        m_stageDataName = table["StageData"] as string;
        m_nextStageName = table["NextStage"] as string;
        m_clearType = (MibeRex.GAME_CLEAR_CONDITION)ParseUtil.ConvertInt(table["ClearType"]);

        if (table["OpenCondition"] is ArrayList)
        {
            ArrayList openConditions = table["OpenCondition"] as ArrayList;
            m_openConditions = new OpenCondition[openConditions.Count];
            for (int openConditionIndex = 0; openConditionIndex < openConditions.Count; ++openConditionIndex)
            {
                m_openConditions[openConditionIndex] = new OpenCondition(openConditions[openConditionIndex] as Hashtable);
            }
        }
        else
        {
            m_openConditions = new OpenCondition[0];
        }

        m_iconName = table["IconName"] as string;

        if (table["ReadyBooster"] is ArrayList)
        {
            ArrayList readyBoosters = table["ReadyBooster"] as ArrayList;
            m_readyBoosterNames = new string[readyBoosters.Count];
            for (int readyBoosterIndex = 0; readyBoosterIndex < readyBoosters.Count; ++readyBoosterIndex)
            {
                m_readyBoosterNames[readyBoosterIndex] = readyBoosters[readyBoosterIndex] as string;
            }
        }
        else
        {
            m_readyBoosterNames = new string[0];
        }

        if (table["PlayBooster"] is ArrayList)
        {
            ArrayList playBoosters = table["PlayBooster"] as ArrayList;
            m_playBoosterNames = new string[playBoosters.Count];
            for (int playBoosterIndex = 0; playBoosterIndex < playBoosters.Count; ++playBoosterIndex)
            {
                m_playBoosterNames[playBoosterIndex] = playBoosters[playBoosterIndex] as string;
            }
        }
        else
        {
            m_playBoosterNames = new string[0];
        }

        m_playableNum = ParseUtil.ConvertInt(table["PlayableNum"]);
        m_playGold = ParseUtil.ConvertInt(table["PlayGold"]);

        if (table["ClearReward"] is ArrayList)
        {
            ArrayList clearRewards = table["ClearReward"] as ArrayList;
            m_clearRewards = new ClearReward[clearRewards.Count];
            for (int clearRewardIndex = 0; clearRewardIndex < clearRewards.Count; ++clearRewardIndex)
            {
                m_clearRewards[clearRewardIndex] = new ClearReward(clearRewards[clearRewardIndex] as Hashtable);
            }
        }
        else
        {
            m_clearRewards = new ClearReward[0];
        }

        if (table["StarReward"] is ArrayList)
        {
            ArrayList starRewards = table["StarReward"] as ArrayList;
            m_starRewards = new StarReward[starRewards.Count];
            for (int starRewardIndex = 0; starRewardIndex < starRewards.Count; ++starRewardIndex)
            {
                m_starRewards[starRewardIndex] = new StarReward(starRewards[starRewardIndex] as Hashtable);
            }
        }
        else
        {
            m_starRewards = new StarReward[0];
        }

        if (table["FirstClearReward"] is ArrayList)
        {
            ArrayList firstClearRewards = table["FirstClearReward"] as ArrayList;
            m_firstClearRewards = new FirstClearReward[firstClearRewards.Count];
            for (int firstClearRewardIndex = 0; firstClearRewardIndex < firstClearRewards.Count; ++firstClearRewardIndex)
            {
                m_firstClearRewards[firstClearRewardIndex] = new FirstClearReward(firstClearRewards[firstClearRewardIndex] as Hashtable);
            }
        }
        else
        {
            m_firstClearRewards = new FirstClearReward[0];
        }
    }

    public int ID { get { return m_id; } }
    public string InternalName { get { return m_internalName; } }
    public string Theme { get { return m_theme; } }

    public string FieldIconName { get { return m_fieldIconName; } }

    public string UIName { get { return m_uiName; } }
    public string UIDescription { get { return m_uiDescription; } }

    public STAGE_TYPE Type { get { return m_type; } }
    public string StageDataName { get { return m_stageDataName; } }
    public string NextStageName { get { return m_nextStageName; } }
    /// <summary>
    /// An empty or null name returns null with no lookup. A failed lookup leaves the cache null, so
    /// every later call retries and logs the missing-stage warning again.
    /// </summary>
    public GameStageData NextStage
    {
        get
        {
            if(string.IsNullOrEmpty(m_nextStageName))
            {
                return null;
            }

            if(m_nextStage == null)
            {
                m_nextStage = DataManager.instance.GameStage.GetStageData(m_nextStageName);
            }

            return m_nextStage;
        }
    }

    public MibeRex.GAME_CLEAR_CONDITION ClearType { get { return m_clearType; } }
    public OpenCondition[] OpenConditions { get { return m_openConditions; } }

    public string IconName { get { return m_iconName; } }
    public string[] ReadyBoosterNames { get { return m_readyBoosterNames; } }
    public string[] PlayBoosterNames { get { return m_playBoosterNames; } }

    public int PlayableNum { get { return m_playableNum; } }
    public int PlayGold { get { return m_playGold; } }
    public ClearReward[] ClearRewards { get { return m_clearRewards; } }
    public StarReward[] StarRewards { get { return m_starRewards; } }

    /// <summary>
    /// Scans all thresholds and keeps the position plus one of the last threshold that the score
    /// strictly exceeds. With thresholds 1000, 2000 and 3000, a score of 2500 gives 2. A score of
    /// exactly 2000 gives 1, and a score at or below 1000 gives 0.
    /// </summary>
    public int GetStar(int score)
    {
        int star = 0;

        for(int starRewardIndex = 0; starRewardIndex < m_starRewards.Length; ++starRewardIndex)
        {
            if(score > m_starRewards[starRewardIndex].Score)
            {
                star = starRewardIndex + 1;
            }
        }

        return star;
    }

    /// <summary>
    /// Collects the rewards for star indices from prevStar up to curStar minus one, which are the
    /// stars newly gained. For example, prevStar 1 and curStar 3 return entries 1 and 2. Indices
    /// past the array are skipped, and curStar at or below prevStar returns an empty list.
    /// </summary>
    public List<StarReward> GetStarRewards(int prevStar, int curStar)
    {
        List<StarReward> rewards = new List<StarReward>();

        for(int star = 0; star < curStar; ++star)
        {
            if(prevStar > star)
            {
                continue;
            }

            if (star >= m_starRewards.Length)
            {
                continue;
            }
            rewards.Add(m_starRewards[star]);
        }

        return rewards;
    }

    /// <summary>
    /// star is 1-based, so star 1 reads element 0. A star above the array length returns 0. A star
    /// of 0 or less has no matching element.
    /// </summary>
    public int GetStarScore(int star)
    {
        if(star > m_starRewards.Length)
        {
            return 0;
        }

        return m_starRewards[star - 1].Score;
    }


    public FirstClearReward[] FirstClearRewards { get { return m_firstClearRewards; } }
}
