/// <summary>
/// The video room's labels. A player's owner flag is the VideoState number, as GameRoomPlayer
/// reads "1" for the room owner.
/// </summary>
public class Video
{
    public class VideoLabel
    {
        public enum VideoState
        {
            Member = 0,
            Owner = 1
        }
    }
}
