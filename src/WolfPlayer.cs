/*
 * Holds one player's seat, role, life state, poisoned flag and online flag. Callers set each value
 * through plain setters and read it back, and no setter changes any other value. GameResult later
 * fills in roles on these objects from the result data.
 */
using UnityEngine;

public class WolfPlayer
{
    public enum Role
    {
        Werewolf,
        Prophet,
        Witch,
        Villiage,
        Guard,
        Hunter,
        Justice,
        Unkown
    }

    public enum State
    {
        Alive,

        Posioned,

        Voted,

        Killed,

        Shoted,

        Dead,

        Suicide,

        Dead_Off
    }

    public enum SubState
    {
        None,
        Posion,
        Drag,
        Shot,
        Guard,
        Kill,
        Voted
    }


    /// <summary>
    /// Stays Unkown until SetRole assigns a role, for example when GameResult writes back the
    /// revealed roles.
    /// </summary>
    Role role = Role.Unkown;

    WolfPlayerInfo player_info;

    State state = State.Alive;

    /// <summary>
    /// Kept apart from state, so a player can be flagged poisoned while state is still Alive.
    /// </summary>
    bool is_posioned = false;

    public int seat;
    bool is_online;

    public WolfPlayer(WolfPlayerInfo player_info ,int seat)
    {
        this.player_info = player_info;
        this.seat = seat;
        // New players start online until SetOnline changes it.
        is_online = true;
    }

    public override string ToString() 
    {
        return base.ToString() + "   seat:" + seat + "   PlayerInfo:" + player_info;
    }

    public void SetRole(Role role) 
    {
        this.role = role;
    }

    public bool IsRole(Role role)
    {
        return this.role == role;
    }

    /// <summary>
    /// True only for State.Alive; every other state, including Posioned and Voted, counts as not
    /// alive.
    /// </summary>
    public  bool IsAlive()
    {
        return state == State.Alive;
    }

    public void SetState(State state) 
    {
        this.state = state;
    }

    internal WolfPlayerInfo GetInfo()
    {
        return player_info;
    }

    internal Role GetRole()
    {
        return role;
    }

    internal void SetOnline(bool is_online)
    {
        this.is_online = is_online;
    }

    internal bool IsOnline()
    {
        return is_online;
    }

    public void SetPosioned(bool p)
    {
        is_posioned = p;
    }

    public bool IsPosioned() 
    {
        return is_posioned;
    }
}
