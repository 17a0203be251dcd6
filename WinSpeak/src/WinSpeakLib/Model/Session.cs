/*
 * Plain data classes for a session: the user name and the shared settings.
 */
namespace WinSpeakLib.Model
{
    public class SessionInit
    {
        public string Username { get; set; }
    }

    public class Session
    {
        public string UserName { get; set; }
        public GlobalSettings GlobalSettings { get; set; }
    }
}
