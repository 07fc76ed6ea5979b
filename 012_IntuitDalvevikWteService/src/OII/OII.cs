/*
 * Declares three enums, for topic types, import screens and sign-in screens; none sets explicit
 * values, so each member is numbered from zero in declaration order.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter.EasyStep;

namespace Intuit.Dalvevik.Wte.Service.OII
{
    public enum TopicType
    {
        Import1099,
        FileMenu,
        /// <summary>
        /// This has the value 2, and TTOImport (3) and Ecommerce (4) come after it.
        /// </summary>
        TopicTypeLast,
        TTOImport,
        Ecommerce
    }

    public enum ImportScreenID
    {
        S1099,
        S1099B,
        S1099DIV,
        S1099INT,
        S1099OID,
        S1099R,
        DOCUMENTS
    }

    public enum ScreenType
    {
        LoginOptions,
        SignIn,
        SignUp,
        SignInSuccess
    }
}
