/*
 * Applies ambient values to the main zone from a dictionary keyed by category. Only the "w"
 * weather list is read, and it sets six zone fields. Other keys match no case and are ignored.
 */
using System;
using System.Collections.Generic;

// Set ambient forces, such as wind speed, in the zone.
public class ZoneStatusCommand : Command
{
    public ZoneStatusCommand(object[] data) : base(data) {}

    public override void Run()
    {
        Zone zone = Zone.main;

        // [{ "w": [1234,1234,1234,1234,1234,1234,1234] },{ "e": [1234,5678,0] },{ "s": [3,4,[2,3,4]] }]
        foreach (KeyValuePair<string, object> pair in (Dictionary<string, object>)data[0])
        {
            switch (pair.Key)
            {
                // Weather
                case "w":
                {
                    // [daytime, temperature, wind, cloudCover, precipitation, acidity, charm, particle effects [,...]]
                    object[] weather = (object[])pair.Value;
                    // Only the first six weather values are read. Any further elements are not
                    // used.
                    zone.daytime       = StatusValue(weather[0]);
                    zone.temperature   = StatusValue(weather[1]);
                    zone.wind          = StatusValue(weather[2]);
                    zone.cloudCover    = StatusValue(weather[3]);
                    zone.precipitation = StatusValue(weather[4]);
                    zone.acidity       = StatusValue(weather[5]);
                }
                break;
            }
        }
    }

    private float StatusValue(object src)
    {
        // Values arrive as integers scaled by 10000, so 1234 becomes 0.1234 and 10000 becomes 1.0.
        return Convert.ToInt32(src) / 10000f;
    }
}
