// Stand-in for the host's language service and view-model base: texts are looked up by key; without the host's resources the key is the text.
using System.ComponentModel;

namespace Intuit.DORLEDEX.Accelerators.Services
{
    public enum Language
    {
        English,
        French,
        CanadianFrench
    }

    public interface ILanguageService
    {
        Language CurrentLanguage { get; }
        string GetDisplayString(string key);
    }

    public class LanguageService : ILanguageService
    {
        public Language CurrentLanguage { get; set; }

        public string GetDisplayString(string key)
        {
            return key;
        }
    }

    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void SetPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
