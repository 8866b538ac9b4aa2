/*
 * Carries a command number and an untyped payload; GetPayload uses a direct cast, so asking for
 * the wrong type throws.
 */
using UnityEngine;
using com.brabenor.platform;
using com.brabenor.tool;
using com.brabenor.logic;
using com.brabenor.socket;

public class PayloadMahjong : PayloadProtocol
{
    private object dic;
    private int cmd;
    public PayloadMahjong( object dic , int cmd )
    {
        this.dic = dic ;
        this.cmd = cmd ;
    }
    public override int GetCMD()
    {
        return cmd;
    }
    public override T GetPayload<T>()
    {
        return (T)dic;
    }
}
