/*
 * Implements the player's IHelp capability by translating help requests from the player's HelpType
 * into the service's HelpType and handing them to the InterviewPresenter resolved from the Ioc
 * container. If no presenter is registered, every request is dropped without logging, including
 * hyperlinks. Hyperlink requests do not go to the presenter. They open a browser at a direct URL
 * or at one looked up in the product URL configuration, then publish a JumpToUrlRequested event.
 */
using System;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Kernel;

using PlayerHelpType = Intuit.Dalvevik.Wte.Fuego.Player.Interface.Capabilities.HelpType;

namespace Intuit.Dalvevik.Wte.Service.UXPlayer.Help
{
    public class AppShellHelp : Intuit.Dalvevik.Wte.Fuego.Player.Interface.Capabilities.IHelp
    {
        /// <summary>
        /// showPopup only takes effect in the default branch; GeneralLibrary and Credits always
        /// pass true, ActionableHelp always passes false, and Hyperlink ignores it.
        /// </summary>
        public void DisplayHelp(PlayerHelpType type, string parameter, bool showPopup = true)
        {
            // Use Ioc Container to resolve InterviewPresenter, since the UXPlayer plugin
            // does not have dependency on Interview namespace
            var interviewPresenter = Ioc.TryResolve<InterviewPresenter>();
            if (interviewPresenter == null)
            {
                return;
            }

            switch (type)
            {
                case PlayerHelpType.GeneralLibrary:
                    interviewPresenter.ShowHelp(HelpType.GeneralLibrary, parameter, true);
                    break;
                case PlayerHelpType.ActionableHelp:
                    interviewPresenter.ShowHelp(HelpType.ActionableHelp, parameter, false);
                    break;
                case PlayerHelpType.Credits:
                    interviewPresenter.ShowHelp(HelpType.Credits, parameter, true);
                    break;
                case PlayerHelpType.Hyperlink:
                    // If p refers to a hyperlink, use ConfigManager to resolve the external url

                    string url;
                    if (parameter.Contains("://"))
                    {
                        url = parameter;
                    }
                    else
                    {
                        url = Intuit.Dalvevik.Map.ConfigManager.GetString(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.ProductUrlConfiguration, parameter, string.Empty);
                    }

                    // An empty result, from a missing key or an empty configured value, only logs
                    // an error; no browser opens and no event is published.
                    if (!string.IsNullOrEmpty(url))
                    {
                        // The event is published after the browser is started and carries the
                        // resolved URL, not the original key, tagged as ExternalHyperlink.
                        Intuit.Dalvevik.Wte.Kernel.JumpToUrl.StartBrowserAtUrl(url);
                        ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceEvents.JumpToUrlRequested",
                            this, new JumpToUrlEventArgs(JumpToUrlReqOrigin.ExternalHyperlink, url));
                    }
                    else
                    {
                        Intuit.Dalvevik.Map.Logger.Instance().Error("HyperToUrl: Missing key in url.config; " + parameter);
                    }
                break;

                  default:
                    // Any other player type goes through ConvertType, which yields None for types
                    // it does not list, so the presenter is still called, with None.
                    HelpType mappedType = ConvertType(type);
                    interviewPresenter.ShowHelp(mappedType, parameter, showPopup);
                       break;
            }
        }

        /// <summary>
        /// Convert type between plugin layer and Wte layer
        /// Defaults to 0 ('None') for any unknown types
        /// </summary>
        /// <param name="type">Type from Plugin layer</param>
        /// <returns>Type</returns>
        private HelpType ConvertType(PlayerHelpType type)
        {
            var output = HelpType.None;

            // GeneralLibrary, ActionableHelp, Credits and Hyperlink have no case here because
            // DisplayHelp handles them before its default branch. If they were passed in, they
            // would fall to the default and map to None rather than throwing.
            switch (type)
            {
                case PlayerHelpType.HelpEtdc:
                    return HelpType.HelpEtdc;
                case PlayerHelpType.Form:
                    return HelpType.Form;
                case PlayerHelpType.GeneralDropdown:
                    return HelpType.GeneralDropdown;
                case PlayerHelpType.InLine:
                    return HelpType.InLine;
                case PlayerHelpType.InLineDropdown:
                    return HelpType.InLineDropdown;
                case PlayerHelpType.Playlist:
                    return HelpType.Playlist;
                case PlayerHelpType.QuestionMarkImage:
                    return HelpType.QuestionMarkImage;
                case PlayerHelpType.QuickHelpDropdown:
                    return HelpType.QuickHelpDropdown;
                case PlayerHelpType.SharedInLineLink:
                    return HelpType.SharedInLineLink;
                case PlayerHelpType.LearnMore:
                    return HelpType.LearnMore;
                case PlayerHelpType.None:
                    return HelpType.None;
                default:
                    return output;
            }
        }
    }
}
