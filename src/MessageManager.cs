using System.Collections.Generic;

/// <summary>
/// Sends messages by route to the handlers that listen to it.
/// </summary>
public class MessageManager
{
    private static MessageManager mInstance;

    public static MessageManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new MessageManager();
        }
        return mInstance;
    }

    private Dictionary<string, List<IMessageHandler>> mHandlers = new Dictionary<string, List<IMessageHandler>>();

    /// <summary>
    /// A handler is added once per route.
    /// </summary>
    public void AddListener(string route, IMessageHandler handler)
    {
        List<IMessageHandler> handlers;
        if (!mHandlers.TryGetValue(route, out handlers))
        {
            handlers = new List<IMessageHandler>();
            mHandlers.Add(route, handlers);
        }
        if (!handlers.Contains(handler))
        {
            handlers.Add(handler);
        }
    }

    public void RemoveListener(string route, IMessageHandler handler)
    {
        List<IMessageHandler> handlers;
        if (mHandlers.TryGetValue(route, out handlers))
        {
            handlers.Remove(handler);
        }
    }

    public void RemoveListenerAll(IMessageHandler handler)
    {
        foreach (var handlers in mHandlers.Values)
        {
            handlers.Remove(handler);
        }
    }

    /// <summary>
    /// Calls every handler of route. Handlers may add or remove listeners meanwhile; one removed
    /// during the emit is not called.
    /// </summary>
    public void EmitMessage(string route, object msg = null)
    {
        List<IMessageHandler> handlers;
        if (!mHandlers.TryGetValue(route, out handlers))
        {
            return;
        }
        foreach (var handler in handlers.ToArray())
        {
            if (handlers.Contains(handler))
            {
                handler.MessageCallbackHandler(route, msg);
            }
        }
    }
}
