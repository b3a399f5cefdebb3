/*
 * Holds one ranked result entry, read from JSON in Init: rank, player id and name, score, play
 * time and platform. The System import is needed for the DateTime play time.
 */
using System;
using Newtonsoft.Json.Linq;

public class CCurrentResultsLastWeekDataObject : CDataObject
{
    public CCurrentResultsLastWeekDataObject():base()
    {
    }

    public int rank{ get; set; }

    public string playerUUID{ get; set; }

    public string playerName{ get; set; }

    public int score{ get; set; }

    public DateTime playTime{ get; set; }

    public string platform{ get; set; }

    public override void Init(JObject json)
    {
        base.Init (json);
        rank = json.Value<int>("rank");
        playerUUID = json.Value<string>("playerUUID");
        playerName = json.Value<string>("playerName");
        score = json.Value<int>("score");
        playTime = json.Value<DateTime>("playTime");
        platform = json.Value<string>("platform");
    }

    public override string ToString()
    {
        // Gives only the type name, not the entry's values.
        return string.Format ("CCurrentResultsLastWeekDataObject");
    }
}
