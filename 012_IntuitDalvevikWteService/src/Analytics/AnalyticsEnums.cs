/*
 * Enums, grouped by namespace, that name choices and outcomes in activation, application channel
 * and media, e-commerce orders, help, the home page, import, online menu items, registration and
 * live help. No member has an explicit value, so each one's number is its position, counting from
 * zero. Inserting or reordering members therefore renumbers every member after them. Renaming a
 * member changes the text that ToString returns for it.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics
{
    /// <summary>
    /// Interview is 0 and Forms is 1.
    /// </summary>
    public enum ProductMode
    {
        Interview,
        Forms
    }
}

namespace Intuit.Dalvevik.Wte.Service.Analytics.Activation
{
    public enum ButtonAction
    {
        Yes,
        No,
        Ok,
        Cancel
    }
}

namespace Intuit.Dalvevik.Wte.Service.Analytics.Application
{
    public enum Channels
    {
        Direct,
        Retail,
        TurboTaxAdvantageEnabled
    }

    public enum MediaTypes
    {
        CD,
        Download
    }
}

namespace Intuit.Dalvevik.Wte.Service.Analytics.ECommerce
{
    public enum ECommerceOrderPurchaseStatus
    {
        Success,
        Failure
    }

    public enum ECommerceOrderStatus
    {
        Success,
        Failure
    }

    public enum ECommerceOrderValidationStatus
    {
        Success,
        Failure
    }
}

namespace Intuit.Dalvevik.Wte.Service.Analytics.Help
{
    public enum HelpOtherStatus
    {
        View,
        Click
    }
}

namespace Intuit.Dalvevik.Wte.Service.Analytics.HomePage
{
    public enum AmendReturnActions
    {
        ButtonClick,
        LinkClick
    }
}

namespace Intuit.Dalvevik.Wte.Service.Analytics.Import
{
    /// <summary>
    /// Runs from Starting (0) to TKEImport (4); a step inserted in the middle shifts the numbers of
    /// all later steps.
    /// </summary>
    public enum FIImportStepName
    {
        Starting,
        FILogin,
        DocumentList,
        SelectedList,
        TKEImport
    }

    public enum ImportMode
    {
        Interview,
        Menu
    }

    /// <summary>
    /// PartialFailed is last with value 7; a status inserted before it would change that value.
    /// </summary>
    public enum ImportStatus
    {
        Success,
        Failed,
        Skipped,
        Clicked,
        Launch,
        Continue,
        Back,
        PartialFailed
    }

    /// <summary>
    /// An enum with this name and different members also exists in the EasyStep import namespace,
    /// so a file that imports both namespaces must qualify the name.
    /// </summary>
    public enum ImportType
    {
        W2,
        Import1099
    }

    public enum ImportedFrom
    {
        FinancialInstitution,
        Quicken,
        QuickBooks,
        TaxExchangeFormat,
        MySelf
    }

    public enum OIIAction
    {
        Success,
        Failed,
        Skipped,
        ForgotPassword,
        NoThanks
    }

    public enum OIIStep
    {
        Home,
        SignIn,
        SignUp,
        Help,
        SignOut,
        Feedback
    }

    public enum W2Status
    {
        Success,
        Failed,
        Skipped
    }

    public enum W2Steps
    {
        EINEntry,
        W2Login
    }
}

namespace Intuit.Dalvevik.Wte.Service.Analytics.OnlineMenuItems
{
    public enum ScreenShareActions
    {
        MenuItemClick,
        KeyBoardShortCut
    }

    /// <summary>
    /// Nine states that mix progress points with failure causes; ScreenShareFailure is a general
    /// failure alongside the three specific ones.
    /// </summary>
    public enum ScreenShareStatus
    {
        ScreenShareWindowVisible,
        ScreenShareSessionConnected,
        ScreenShareAuthenticationSuccess,
        ScreenShareMaskedScreenSeen,
        ScreenShareFailureDueToCollision,
        ScreenShareFailureDueToAuthentication,
        ScreenShareFailureDueToInternetInSession,
        ScreenShareSessionEnded,
        ScreenShareFailure
    }

    public enum SendDiagnosticCopyActions
    {
        MenuItemClick,
        ButtonClick,
        CancelClick
    }

    public enum SendDiagnosticCopyResult
    {
        Success,
        Failure
    }
}

namespace Intuit.Dalvevik.Wte.Service.Analytics.Registration
{
    public enum RegistrationStatus
    {
        Success,
        Failed,
        Started,
        Skipped
    }
}

namespace Intuit.Dalvevik.Wte.Service.Analytics.TTLive
{
    public enum FlowName
    {
        TurboTaxLive,
        TurboTaxLivePurchase
    }

    public enum ItemCategory
    {
        Upsell,
        EasyStep
    }

    public enum ItemType
    {
        TTLiveToolbarIcon,
        TTLiveToolsMenuItem,
        TTLiveEasyStepButton,
        TTLiveEntryFromAnalysisTab,
        TTLiveEasyStepLink
    }

    /// <summary>
    /// Twenty-three events, numbered 0 to 22 in declaration order.
    /// </summary>
    public enum TTLiveEvent
    {
        EULALinkCLick,
        TakeMeBackButtonClick,
        SkipButtonClick,
        ShowHowItWorksButton,
        ShowToolBarInfoScreen,
        ShowExtraScreen,
        ShowPrePurchaseScreen,
        ShowPostPurchaseScreen,
        PurchaseSuccessful,
        PurchaseFailure,
        LaunchPurchaseWindow,
        LaunchHowItWorksWindow,
        LaunchRatingsDetailsWindow,
        LaunchContactUsWidgetWindow,
        ShowDetails,
        ShowUpsellScreen,
        LeftNavLiveTaxAdviceClick,
        OIIScreenLaunch,
        OIIScreenCancel,
        OIIScreenGuestCheckOutClick,
        AlreadyLoggedinMessageYesClick,
        AlreadyLoggedinMessageNoClick,
        AlreadyLoggedinMessageCancelClick
    }

    public enum TTLiveScreen
    {
        PostPurchase,
        PrePurchase
    }

    /// <summary>
    /// The members are lowercase, so ToString returns them exactly as written, such as
    /// "smartCheck".
    /// </summary>
    public enum TTLiveTopic
    {
        start,
        review,
        smartCheck,
        panel
    }
}
