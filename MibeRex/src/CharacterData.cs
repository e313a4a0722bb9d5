/*
 * Wraps one character row read from a Hashtable: ID, names, Grade and icon. It resolves the
 * character's active or passive skill for a given level through the ClientCharacterData and
 * CharacterSkillData tables, keyed by InternalName. It also derives a mileage value from Grade and
 * the shared MileageConstant in DataManager's common data.
 */
using UnityEngine;
using System.Collections;

using Google2u;


public class CharacterData
{
    public CharacterData(Hashtable charTable)
    {
        ID = ParseUtil.ConvertInt(charTable["ID"]);
        InternalName = charTable["InternalName"] as string;
        DispalyName = charTable["DisplayName"] as string;
        Grade = ParseUtil.ConvertInt(charTable["Grade"]);
        IconName = charTable["IconName"] as string;
    }

    public int ID { get; private set; }
    public string InternalName { get; private set; }
    public string DispalyName { get; private set; }
    public int Grade { get; private set; }
    public string IconName { get; private set; }

    /// <summary>
    /// The character row is looked up by InternalName on every call. Each five levels move one slot
    /// along the skill list, and the slot is clamped to the list's last entry. For example, level
    /// 12 gives floor(2.4) = 2, which is slot 2 if the list has at least three entries. A slot
    /// holding "none" yields null instead of a skill row.
    /// </summary>
    public CharacterSkillDataRow GetActiveSkill(int level)
    {
        ClientCharacterDataRow charData = ClientCharacterData.Instance.GetRow(InternalName);
        int skillLvl = Mathf.Clamp(Mathf.FloorToInt(level / 5f), 0, charData._CharacterActiveSkills.Count - 1);

        if (charData._CharacterActiveSkills[skillLvl] == "none")
            return null;

        return CharacterSkillData.Instance.GetRow(charData._CharacterActiveSkills[skillLvl]);
    }

    public CharacterSkillDataRow GetPassiveSkill(int level)
    {
        ClientCharacterDataRow charData = ClientCharacterData.Instance.GetRow(InternalName);
        // The clamp uses the passive skill list's own count.
        int skillLvl = Mathf.Clamp(Mathf.FloorToInt(level / 5f), 0, charData._CharacterPassiveSkills.Count - 1);

        if (charData._CharacterPassiveSkills[skillLvl] == "none")
            return null;

        return CharacterSkillData.Instance.GetRow(charData._CharacterPassiveSkills[skillLvl]);
    }

    /// <summary>
    /// Computes Grade times (Grade minus MileageConstant) and rounds up. For example, Grade 3 with
    /// a constant of 0.5 gives 3 × 2.5 = 7.5, which becomes 8.
    /// </summary>
    public int GetMileageConvertNum()
    {
        float mileage = Grade * (Grade - DataManager.instance.Common.MileageConstant);
        return Mathf.CeilToInt(mileage);
    }
}
