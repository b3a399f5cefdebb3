/*
 * Models a weekly results response. Init fills a list of current-week entries and a last-week
 * entry through the CBackendUtils helpers, and reads the first rank, week and year directly from
 * the JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class CCurrentResultsDataObject : CDataObject
{
    public CCurrentResultsDataObject():base()
    {
    }

    public List<CCurrentResultsWeekItemDataObject> currentWeek{ get; set; }

    public CCurrentResultsLastWeekDataObject lastWeek{ get; set; }

    public int firstRank{ get; set; }

    public int week{ get; set; }

    public int year{ get; set; }

    public override void Init(JObject json)
    {
        base.Init (json);
        currentWeek = CBackendUtils.GetList<CCurrentResultsWeekItemDataObject>(json, "currentWeek");
        lastWeek = CBackendUtils.GetObject<CCurrentResultsLastWeekDataObject>(json, "lastWeek");
        firstRank = json.Value<int>("firstRank");
        week = json.Value<int>("week");
        year = json.Value<int>("year");
    }

    public override string ToString()
    {
        // Returns only the type name, without any of the field values.
        return string.Format ("CCurrentResultsDataObject");
    }
}
