/*
 * Runs a heartbeat driven by the caller's Update step: a ping clock fires the ping delegate every
 * duration_ping, and a pong clock calls timeout if OnPong does not reset it within duration_pong.
 * Update does nothing until SetPingState(true), which also resets both clocks. ms_ping is the time
 * elapsed since the last ping was sent.
 */
using UnityEngine;
using com.brabenor.tool;

public class PingServer
{
    public delegate void SendPing();
    public delegate void OnTimeOut();

    private SendPing ping;
    private OnTimeOut timeout;
    private float duration_ping;
    private float duration_pong;

    private float clock_ping;
    private float clock_pong;
    private float ms_ping;
    private bool ping_start;
    private bool ping_internet;

    public PingServer(SendPing ping, OnTimeOut timeout,float duration_ping, float duration_pong)
    {
        this.ping = ping;
        this.timeout = timeout;
        this.duration_ping = duration_ping;
        this.duration_pong = duration_pong;
    }

    public void SetPingState( bool b )
    {
		TestTool.Log("SetPingState:"+b);
        ping_start = b;
        clock_ping = duration_ping;
        clock_pong = duration_pong;
    }

    public void Update( float step )
    {
        if (!ping_start)
        {
            return;
        }

        // While a ping is outstanding, ms_ping grows to the time since it was sent, so a slow
        // reply raises the reported latency early; e.g. duration_ping 5 and clock_ping 3 give 2.
        if (ping_internet)
        {
            float ms = this.duration_ping - this.clock_ping;
            if (ms > ms_ping)
            {
                ms_ping = ms;
            }
        }

        clock_ping -= step;
        if (clock_ping < 0)
        {
            clock_ping = duration_ping;
            ping();
            ping_internet = true;
        }

        // After a timeout, SetPingState(false) stops all further updates, so timeout fires only
        // once per start.
        if (clock_pong >= 0)
        {
            clock_pong -= step;
            if (clock_pong < 0)
            {
				TestTool.Log("On Ping TimeOut");
                SetPingState(false);
                timeout();
            }
        }
    }

    public void OnPong()
    {
        // With duration_ping 5 and a pong at clock_ping 4.2, the round trip is 0.8.
        ms_ping = duration_ping - clock_ping;
        clock_pong = duration_pong;
        ping_internet = false;
    }

    internal void Resume()
    {
        if (ping_start)
        {
            clock_ping = duration_ping;
            ping();
        }
    }

    internal float GetPingMS()
    {
        if (ping_start)
        {
            return ms_ping;
        }
        // Reports 5 whenever pinging is switched off.
        return 5;
    }
}
