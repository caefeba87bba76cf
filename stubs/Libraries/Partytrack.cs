// Stand-in for the Partytrack ad-tracking SDK: it sends nothing.
public static class Partytrack
{
    public static void start(int appId, string appKey) { }
    public static void sendEvent(int eventId) { }
    public static void sendEvent(string eventName) { }
    public static void sendPayment(string itemName, int itemNum, string itemPriceCurrency, double itemPrice) { }
    public static void setCustomEventParameter(string key, string value) { }
    public static void setConfigure(string name, string value) { }
    public static void openDebugInfo() { }
}
