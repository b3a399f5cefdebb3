/*
 * Reads three integer settings from a JSON object in Init, one of them a minimum gap in seconds
 * between ads, and prints all three through ToString.
 */
using Newtonsoft.Json.Linq;

public class CConfigurationDataObject : CDataObject
{
    public CConfigurationDataObject():base()
    {
    }

    public int first{ get; set; }

    public int next{ get; set; }

    public int minSecondsBetweenAds{ get; set; }

    public override void Init(JObject json)
    {
        base.Init (json);
        first = json.Value<int>("first");
        next = json.Value<int>("next");
        minSecondsBetweenAds = json.Value<int>("minSecondsBetweenAds");
    }

    public override string ToString()
    {
        return string.Format ("CConfigurationDataObject {0} {1} {2}", first, next, minSecondsBetweenAds);
    }
}
