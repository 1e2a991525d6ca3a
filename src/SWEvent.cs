/*
 * Holds a player ID, a request time and a callback. The event ID joins the ID and the time, e.g.
 * "p1" and 12.5 give "p112.5".
 */
using System;
using TorriVik;
using TorriVik.JalmeLin;

[Serializable]
public class SWEvent
{
    public string playerID;
    public double reqTime;

    public System.Action eventAction;

    public string GetEventID() => playerID + reqTime.ToString();
}
