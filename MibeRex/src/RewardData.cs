/*
 * Holds an immutable reward as a type plus two string parameters, built from a parsed JSON table
 * or directly. For gold and essence rewards the first parameter carries the amount as text.
 */
using UnityEngine;
using System;
using System.Collections;

public class RewardData
{
    public RewardData(Hashtable rewardTable)
    {
        // ParseUtil.ConvertInt is given 0 as the default for the Type value.
        Type = (REWARD_TYPE)ParseUtil.ConvertInt(rewardTable["Type"], 0);
        Param1 = rewardTable["Param1"] as string;
        Param2 = rewardTable["Param2"] as string;
    }

    public RewardData(REWARD_TYPE type, string param1, string param2)
    {
        Type = type;
        Param1 = param1;
        Param2 = param2;
    }

    public REWARD_TYPE Type { get; private set; }
    public string Param1 { get; private set; }
    public string Param2 { get; private set; }
}
