/// <summary>
/// Receives the messages it listens to through MessageManager.
/// </summary>
public interface IMessageHandler
{
    void MessageCallbackHandler(string route, object msg);
}
