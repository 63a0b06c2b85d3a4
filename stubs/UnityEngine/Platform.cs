// Stand-in for the game engine (Unity): the platform services. Nobody is signed in to Social, and
// each Android call is printed instead of made.
using System;
using System.Linq;

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated;
    }

    public class SocialPlatform
    {
        public LocalUser localUser = new LocalUser();
    }

    public static class Social
    {
        public static SocialPlatform Active = new SocialPlatform();
        public static LocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
        public static void ShowLeaderboardUI() { Console.WriteLine("Social: leaderboard UI"); }
    }

    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        readonly string name;

        public AndroidJavaObject(string className, params object[] args)
        {
            name = className == "java.lang.String" ? (string)args[0] : className;
        }

        /// <summary>Prints the call; a runnable argument is run at once.</summary>
        T Print<T>(string member, object[] args)
        {
            string call = args == null ? "" : "(" + string.Join(", ", args.Select(a => a is AndroidJavaRunnable ? "runnable" : a)) + ")";
            Console.WriteLine("Android: " + name + "." + member + call);
            // A runnable argument runs at once; in Unity it runs when Java calls it.
            foreach (AndroidJavaRunnable run in (args ?? new object[0]).OfType<AndroidJavaRunnable>())
            {
                run();
            }
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(member);
            }
            // Results are invented, not read from Java as in Unity: an object named after the
            // member, a field's own name, or a default.
            return typeof(T) == typeof(string) && args == null ? (T)(object)member : default(T);
        }

        public T Call<T>(string method, params object[] args) { return Print<T>(method, args); }
        public void Call(string method, params object[] args) { Print<object>(method, args); }
        public T CallStatic<T>(string method, params object[] args) { return Print<T>(method, args); }
        public T GetStatic<T>(string field) { return Print<T>(field, null); }

        public override string ToString() { return name; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
