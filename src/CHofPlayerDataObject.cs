/*
 * Holds a player's hall of fame summary, read from JSON in Init: name, win count and rank. Unlike
 * the list rows, it has no player id.
 */
using Newtonsoft.Json.Linq;

public class CHofPlayerDataObject : CDataObject
{
    public CHofPlayerDataObject():base()
    {
    }

    public string playerName{ get; set; }

    public int wins{ get; set; }

    public int rank{ get; set; }

    public override void Init(JObject json)
    {
        base.Init (json);
        playerName = json.Value<string>("playerName");
        wins = json.Value<int>("wins");
        rank = json.Value<int>("rank");
    }

    public override string ToString()
    {
        return string.Format ("CHofPlayerDataObject");
    }
}
