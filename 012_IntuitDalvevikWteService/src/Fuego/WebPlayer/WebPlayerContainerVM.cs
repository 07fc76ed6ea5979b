namespace Intuit.Dalvevik.Wte.Service.Fuego.WebPlayer
{
    /// <summary>
    /// The state of the web player shared by its views: the topic it plays, the player version and the place
    /// the topic resumes at.
    /// </summary>
    public class WebPlayerContainerVM
    {
        public static string CurrentTopic { get; set; }

        public static string CurrentPlayerVersion { get; set; }

        public static string Resume { get; set; }

        public static string Direction { get; set; }

        public static string FromTopic { get; set; }

        public static string CurrentFormUuid { get; set; }
    }
}
