/*
 * Holds one port row read from a Hashtable: its ID, InternalName, the stage named as its start
 * condition, and its open duration in minutes.
 */
using System.Collections;
using UnityEngine;

public class PortData
{
    public PortData(Hashtable portTable)
    {
        ID = ParseUtil.ConvertInt(portTable["ID"]);
        InternalName = portTable["InternalName"] as string;
        StartConditionStage = portTable["StartConditionStage"] as string;
        OpenMinutes = ParseUtil.ConvertInt(portTable["OpenMinutes"]);
    }

    public int ID { get; private set; }
    public string InternalName { get; private set; }
    public string StartConditionStage { get; private set; }
    public int OpenMinutes { get; private set; }
}
