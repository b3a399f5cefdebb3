using Newtonsoft.Json.Linq;

/// <summary>
/// This is the base for server reply objects; subclasses read their own fields in Init.
/// </summary>
public class CDataObject
{
    public CDataObject()
    {
    }

    public virtual	void Init(JObject json) {
        // empty implementation - just to be pretty
    }
}
