// Stand-in for the analytics SDK (GA.API.Design.NewEvent): prints each event it is sent.
using UnityEngine;

public static class GA
{
    public static readonly GA_API API = new GA_API();
}

public class GA_API
{
    public readonly GA_Design Design = new GA_Design();
}

public class GA_Design
{
    public void NewEvent(string eventName) => Debug.Log($"[GA] event {eventName}");
    public void NewEvent(string eventName, float value) => Debug.Log($"[GA] event {eventName} {value}");
}
