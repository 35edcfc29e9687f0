// Stand-in for the Umeng analytics SDK (namespace Umeng): the calls Umeng_Android makes. There is no
// analytics service here, so each call is accepted and nothing is recorded or sent.
namespace Umeng
{
    public class Analytics
    {
        public static void Start(string appKey, string channelId) { }

        public static void Event(string eventId) { }

        public static void Event(string eventId, string label) { }
    }

    public class GA : Analytics
    {
        public enum PaySource { BILLING }

        public static void Buy(string item, int amount, double price) { }

        public static void Pay(double cash, PaySource source, string item, int amount, double price) { }
    }
}
