// Stand-in for the WPF localisation extension: the lex:Loc markup extension over resx resources.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Markup;
using System.Xaml;

[assembly: XmlnsDefinition("http://wpflocalizeextension.codeplex.com", "WPFLocalizeExtension.Extensions")]
[assembly: XmlnsDefinition("http://wpflocalizeextension.codeplex.com", "WPFLocalizeExtension.Providers")]
[assembly: XmlnsDefinition("http://wpflocalizeextension.codeplex.com", "WPFLocalizeExtension.Engine")]
[assembly: XmlnsPrefix("http://wpflocalizeextension.codeplex.com", "lex")]

namespace WPFLocalizeExtension.Engine
{
    /// <summary>
    /// The culture in which lex:Loc looks up its texts.
    /// </summary>
    public class LocalizeDictionary
    {
        private static readonly LocalizeDictionary sInstance = new LocalizeDictionary();

        public static LocalizeDictionary Instance
        {
            get { return sInstance; }
        }

        private CultureInfo mCulture;

        public CultureInfo Culture
        {
            get { return mCulture ?? CultureInfo.CurrentUICulture; }
            set { mCulture = value; }
        }
    }
}

namespace WPFLocalizeExtension.Providers
{
    /// <summary>
    /// Names, on the root element, the assembly and the resx dictionary that lex:Loc reads.
    /// </summary>
    public static class ResxLocalizationProvider
    {
        public static readonly DependencyProperty DefaultAssemblyProperty =
            DependencyProperty.RegisterAttached("DefaultAssembly", typeof(string), typeof(ResxLocalizationProvider), new PropertyMetadata(null));

        public static readonly DependencyProperty DefaultDictionaryProperty =
            DependencyProperty.RegisterAttached("DefaultDictionary", typeof(string), typeof(ResxLocalizationProvider), new PropertyMetadata(null));

        public static string GetDefaultAssembly(DependencyObject obj)
        {
            return (string)obj.GetValue(DefaultAssemblyProperty);
        }

        public static void SetDefaultAssembly(DependencyObject obj, string value)
        {
            obj.SetValue(DefaultAssemblyProperty, value);
        }

        public static string GetDefaultDictionary(DependencyObject obj)
        {
            return (string)obj.GetValue(DefaultDictionaryProperty);
        }

        public static void SetDefaultDictionary(DependencyObject obj, string value)
        {
            obj.SetValue(DefaultDictionaryProperty, value);
        }

        /// <summary>
        /// The text of a key in the dictionary of the assembly, in the dictionary's culture; the
        /// key itself when either can't be found.
        /// </summary>
        public static string GetText(string assemblyName, string dictionary, string key)
        {
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName);
            string resource = assembly == null ? null : assembly.GetManifestResourceNames()
                .FirstOrDefault(n => n.EndsWith("." + dictionary + ".resources", StringComparison.Ordinal));
            if (resource == null)
            {
                return key;
            }
            ResourceManager manager = new ResourceManager(resource.Substring(0, resource.Length - ".resources".Length), assembly);
            return manager.GetString(key, Engine.LocalizeDictionary.Instance.Culture) ?? key;
        }
    }
}

namespace WPFLocalizeExtension.Extensions
{
    /// <summary>
    /// {lex:Loc Key}: the text of Key from the dictionary that the root element names.
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class LocExtension : MarkupExtension
    {
        public LocExtension()
        {
        }

        public LocExtension(string key)
        {
            Key = key;
        }

        [ConstructorArgument("key")]
        public string Key { get; set; }

        /// <summary>
        /// The text is resolved once, when the XAML loads: unlike the library's extension, it does
        /// not update when LocalizeDictionary.Instance.Culture changes later.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            IRootObjectProvider rootProvider = serviceProvider == null ? null : serviceProvider.GetService(typeof(IRootObjectProvider)) as IRootObjectProvider;
            DependencyObject root = rootProvider == null ? null : rootProvider.RootObject as DependencyObject;
            if (root == null)
            {
                return Key;
            }
            return Providers.ResxLocalizationProvider.GetText(
                Providers.ResxLocalizationProvider.GetDefaultAssembly(root),
                Providers.ResxLocalizationProvider.GetDefaultDictionary(root),
                Key);
        }
    }
}
