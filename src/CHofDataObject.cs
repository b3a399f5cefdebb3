/*
 * Models a hall of fame response: Init builds the list of entries from the "hof" key and a
 * separate player entry from the "player" key through CBackendUtils.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class CHofDataObject : CDataObject
{
    public CHofDataObject():base()
    {
    }

    public List<CHofItemDataObject> hof{ get; set; }

    public CHofPlayerDataObject player{ get; set; }

    public override void Init(JObject json)
    {
        base.Init (json);
        hof = CBackendUtils.GetList<CHofItemDataObject>(json, "hof");
        player = CBackendUtils.GetObject<CHofPlayerDataObject>(json, "player");
    }

    public override string ToString()
    {
        // Returns only the type name.
        return string.Format ("CHofDataObject");
    }
}
