// Stand-in for the payload types of the JPush push SDK (cn.jpush.api), which no registry serves:
// only what Common.PushObject_All_All_Alert builds. Nothing here sends a push.
namespace cn.jpush.api.push.mode
{
    public class PushPayload
    {
        public Platform platform { get; set; }
        public Audience audience { get; set; }
        public Notification notification { get; set; }
    }

    public class Platform
    {
        public bool allPlatform { get; set; }

        public static Platform all()
        {
            return new Platform { allPlatform = true };
        }
    }

    public class Audience
    {
        public string[] alias { get; set; }

        public static Audience s_alias(params string[] values)
        {
            return new Audience { alias = values };
        }
    }

    public class Notification
    {
        public string alert { get; set; }

        public Notification setAlert(string alert)
        {
            this.alert = alert;
            return this;
        }
    }
}
