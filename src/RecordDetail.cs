/*
 * Builds a game record detail. It parses the players from a JSON string, places each player by
 * seat and finds the seat of the player stored under "detail_player". That data then goes,
 * together with the parsed replay JSON, into a GameResult.
 */
using System.Collections;
using System.Collections.Generic;

using com.telsaren.wolf;

using MiniJSON;

using com.brabenor.tool;


/// <summary>
/// 战绩狼人杀详情。
/// </summary>
public class RecordDetail
{
    public GameResult result;

    public RecordDetail (IDictionary dic)
    {
        string matchUsers = CollectionTool.GetValue<string> (dic, "matchUsers");
        // "matchUsers" holds a JSON array inside a string, so it is deserialized a second time
        // here.
        IList users = Json.Deserialize (matchUsers) as IList;
        WolfPlayer[] steps = new WolfPlayer[users.Count];
        int index = -1;
        string user_id = DataManager.Get<WolfPlayerDetail> ("detail_player").user_id;
        for (int i = 0; i < users.Count; i ++)
        {
            IDictionary dic_user = users[i] as IDictionary;
            WolfPlayerInfo info = new WolfPlayerInfo (dic_user);
            int sit = int.Parse (CollectionTool.GetValue<string> (dic_user, "sit"));
            WolfPlayer step = new WolfPlayer (info, sit);
            // Players are stored by their "sit" value, so the seats must run from 0 to the user
            // count minus 1. A seat outside that range throws.
            steps[sit] = step;
            // index stays -1 if no listed player has the stored user ID.
            if (info.user_id == user_id)
            {
                index = sit;
            }
        }

        string replays = CollectionTool.GetValue<string> (dic, "replays");
        // "replays" is also a JSON string. Its parsed dictionary goes to GameResult together with
        // the seated players and the local seat.
        result = new GameResult (Json.Deserialize (replays) as IDictionary, steps, index);
    }
}
