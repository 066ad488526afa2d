// Stand-in for the ad module: GBNHZshow records and logs each placement it is asked to show, and
// CoolTool.Ads, the switch that a purchase would turn off, is on, as for a player who has paid for
// nothing.
using System.Collections.Generic;

public class GBNHZshow
{
    static GBNHZshow instance = new GBNHZshow();
    public static GBNHZshow Instance { get { return instance; } }
    public List<string> shown = new List<string>();

    public void Show(string placement)
    {
        shown.Add(placement);
        UnityEngine.Debug.Log("ad: " + placement);
    }
}

public static class CoolTool
{
    public static bool Ads = true;
}
