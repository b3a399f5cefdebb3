/*
 * Holds one current-week result, read from JSON in Init: player id and name, score, play time and
 * platform. Unlike the last-week entry, it has no rank field.
 */
using System;
using Newtonsoft.Json.Linq;

public class CCurrentResultsWeekItemDataObject : CDataObject
{
    public CCurrentResultsWeekItemDataObject():base()
    {
    }

    public string playerUUID{ get; set; }

    public string playerName{ get; set; }

    public int score{ get; set; }

    public DateTime playTime{ get; set; }

    public string platform{ get; set; }

    public override void Init(JObject json)
    {
        base.Init (json);
        playerUUID = json.Value<string>("playerUUID");
        playerName = json.Value<string>("playerName");
        score = json.Value<int>("score");
        playTime = json.Value<DateTime>("playTime");
        platform = json.Value<string>("platform");
    }

    public override string ToString()
    {
        // Gives only the type name.
        return string.Format ("CCurrentResultsWeekItemDataObject");
    }
}
