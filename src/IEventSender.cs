/// <summary>
/// Analytics sender contract: subscription, plain and IAP event sending, user identity.
/// </summary>
public interface IEventSender
{
    void Subscribe();
    void Unsubscribe();
    
    void Send(EMEvent pEvent);
    void SendIAP(EMEvent pEvent);

    void SetUser(string name, string email, string id);
}
