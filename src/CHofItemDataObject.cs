/*
 * Holds one hall of fame row, read from JSON in Init: player id and name, win count and best
 * score. ToString gives only the type name.
 */
using Newtonsoft.Json.Linq;

public class CHofItemDataObject : CDataObject
{
    public CHofItemDataObject():base()
    {
    }

    public string playerUUID{ get; set; }

    public string playerName{ get; set; }

    public int wins{ get; set; }

    public int best{ get; set; }

    public override void Init(JObject json)
    {
        base.Init (json);
        playerUUID = json.Value<string>("playerUUID");
        playerName = json.Value<string>("playerName");
        wins = json.Value<int>("wins");
        best = json.Value<int>("best");
    }

    public override string ToString()
    {
        return string.Format ("CHofItemDataObject");
    }
}
