using System;
using Intuit.Jalrato.Esd.WinClient.Application.UX;

namespace Intuit.Jalrato.Esd.WinClient.Api.Configuration
{
    /// <summary>
    /// The update settings of an application.
    /// </summary>
    public class Settings
    {
        private readonly Model mModel;

        internal Settings(Model model)
        {
            mModel = model;
        }

        /// <summary>
        /// When the update server was last checked successfully, or null.
        /// </summary>
        public DateTime? LastServerCheck
        {
            get { return mModel.LastServerCheck; }
        }

        public AutomaticUpdateSetting AutomaticUpdateSetting
        {
            get { return mModel.AutomaticUpdateSetting; }
            set { mModel.AutomaticUpdateSetting = value; }
        }
    }

    public static class ConfigurationManager
    {
        public static Settings GetSettings(string applicationId)
        {
            return new Settings(new Model(applicationId));
        }
    }
}
