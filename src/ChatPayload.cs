/// <summary>
/// Carries one chat message as public fields: a user id, a body string, and which of four enum
/// kinds the body holds.
/// </summary>
public class ChatPayload
{
    public enum ChatBodyType
    {
        text = 0,
        face = 1,
        bendi_voice = 2,
        url_voice = 3
    }
    public int userid;
    public string chatbody;
    public ChatBodyType chatbodytype;

    public ChatPayload(int userid,string chatbody,ChatBodyType chatbodytype)
    {
        this.userid = userid;
        this.chatbody = chatbody;
        this.chatbodytype = chatbodytype;
    }
}
