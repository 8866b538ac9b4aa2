/*
 * Holds device facts shared through DataManager: reachability, device id and a cached GPS string.
 */
using UnityEngine;

public class LocalInfo
{
    public NetworkReachability nettype;
    public string ping_server;
    string gps= string.Empty;
    public string device_id= string.Empty;

    
    /// <summary>
    /// Fills gps only while the location service is Running, as "longitude,latitude", and keeps the
    /// first value found.
    /// </summary>
    public string GetGPS()
    {
        if (string.IsNullOrEmpty(gps))
        {
            SetGPS();
        }
        return gps;
    }

    public void SetGPS()
    {
        if (Input.location.status == LocationServiceStatus.Running)
        {
            gps =""+Input.location.lastData.longitude+","+ Input.location.lastData.latitude;
           
        }
    }
}
