/*
 * Helpers shared by the API: one builds a JPush notification payload for a single recipient, the
 * other appends raw text to a log file on disk.
 */
using System;
using System.Linq;
using System.Web;
using cn.jpush.api.push;
using cn.jpush.api.push.mode;
using System.IO;
using AlarmCenter.DataCenter;

namespace ElevatorWebApi
{
    public class Common
    {
        public static PushPayload PushObject_All_All_Alert(string alert, string tag)
        {
            var pushPayload = new PushPayload();
            pushPayload.platform = Platform.all();
            // The tag argument is used as the only alias, so only devices registered under that
            // alias get the alert, on every platform.
            pushPayload.audience = Audience.s_alias(new string[] { tag });
            pushPayload.notification = new Notification().setAlert(alert);
            return pushPayload;
        }

        public static void Xlog(String data)
        {
            // Append creates the file if it is absent and writes at its end; no newline is added.
            FileStream fileStream = new FileStream(@"D:\text.txt" ,FileMode.Append);

            // Encoding.Default is the system code page here, not UTF-8.
            StreamWriter streamWriter = new StreamWriter(fileStream, System.Text.Encoding.Default);
            streamWriter.Write(data);
            streamWriter.Close();
            fileStream.Close();

        }
    }
}
