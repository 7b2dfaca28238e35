// Stand-in for the OneSignal SDK: the one type the game names (the parameter of an unsubscribed handler).
public class OSNotificationOpenedResult
{
}
