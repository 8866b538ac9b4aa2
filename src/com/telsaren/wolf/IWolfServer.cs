/*
 * Declares the contract a wolf-game server client fulfills, plus small enums of player choices and
 * outcomes. Implementers handle connecting, reconnecting and disconnecting, an Update that takes a
 * float, and many Request calls that each take an index, a flag, a string or nothing. GetRemote
 * exposes responses keyed by WolfServer.Resp with IDictionary data. Most of the enums pair actions
 * with a Waiver or None choice.
 */
using System.Collections;

namespace com.telsaren.wolf
{
    public interface IWolfServer
    {
        void Update(float p);

        void RequestVotePolice(int index);

        void RequestCampation(bool p);

        void RequestGuard(int index);

        void RequestProphet(int index);

        void RequestKill(int index);

        void RequestDragNone();

        void RequestDrag();

        void RequestPosion(int index_posion);

        void RequestVoteWolf(int index);

        void RequestShot(int index_select);

        void RequestPoliceTransfer(int index);

        void Dispose();

        void RequestTalkPass();

        void StartConnect(string server);

        void RequestPoliceWordsPass();

        void RequestLastWordsPass();

        void RequestTalkOrder(int p);

        void SetPortocolDuration(float p);

        /// <summary>
        /// Every Request call returns void; this is the interface's only member typed with response
        /// data.
        /// </summary>
        com.brabenor.tool.RespRemote<WolfServer.Resp, IDictionary> GetRemote();

        void RequestPoliceExit();

        void RequestSuicide();

        bool IsConnected();

        void ReconnectingStart(string p);

        void Disconnect();

        void RequestItem(string p);

        void RequestSendGift(string p, int player);

        void RemoteLogin();

        void RequestExitGame();

        float GetPingMS();
    }
}



namespace com.telsaren.wolf
{
    /// <summary>
    /// Eight police-phase choices, valued 0 to 7 in declared order.
    /// </summary>
    public enum PoliceEvent
    {
        Camption,
        Camption_Waiver,
        Vote_Waiver,
        Talk_Forword,
        Talk_Backword,
        Transfer_Waiver,
        Camption_Exit,
        Talk_Pass,
    }
}



namespace com.telsaren.wolf
{
    public enum VoteWolfEvent
    {
        Waiver,
    }
}



namespace com.telsaren.wolf
{
    public enum WitchEvent
    {
        None,
        Drug,
        Poison,
        Keep,
    }
}



namespace com.telsaren.wolf
{
    public enum KillerEvent
    {
        None,
        Kill,
        Waiver,
    }
}



namespace com.telsaren.wolf
{
    public enum LiveType
    {
        None,
        Observer,
        Speaker,
        Broadcast,
    }
}



namespace com.telsaren.wolf
{
    public enum ChangeEvent
    {
        Dead,
        Appointment,
        Voted,
        Appointment_Waiver,
        Suicide,
        Appointment_Transfer,
        Hunter,
    }
}



namespace com.telsaren.wolf
{
    public enum GuardEvent
    {
        NoGuard,
    }
}



namespace com.telsaren.wolf
{
    public enum HunterEvent
    {
        None,
        Waiver,
    }
}



namespace com.telsaren.wolf
{
    public enum LiveEvent
    {
        Waiver,
    }
}



namespace com.telsaren.wolf
{
    public enum ProphetEvent
    {
        Waiver,
    }
}



namespace com.telsaren.wolf
{
    /// <summary>
    /// Three reconnect outcomes, valued 0, 1 and 2 in declared order.
    /// </summary>
    public enum ReconnectState
    {
        Sucess,
        NotExsit,
        Fail,
    }
}
