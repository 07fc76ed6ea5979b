using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Fuego.WebPlayer
{
    /// <summary>
    /// The view a topic plays in on the web player. The player's page is the platform's, which is not part of
    /// this program, so the view holds none.
    /// </summary>
    public class WebPlayerContainer : UserControl
    {
        /// <summary>
        /// A container for the topic, which becomes the current one.
        /// </summary>
        public static WebPlayerContainer Instance(string topicName, string playerVersion)
        {
            WebPlayerContainerVM.CurrentTopic = topicName;
            WebPlayerContainerVM.CurrentPlayerVersion = playerVersion;
            return new WebPlayerContainer();
        }
    }
}
