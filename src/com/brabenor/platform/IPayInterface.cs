/*
 * Callbacks for pay results, order history and exit, each with a string payload.
 */
namespace com.brabenor.platform
{
    public interface IPayInterface
    {
        void OnInitOver(string str);
        void OnPayOver(string str);
        void OnHistroyOrder(string str);
        void OnExit(string str);
    }
}
