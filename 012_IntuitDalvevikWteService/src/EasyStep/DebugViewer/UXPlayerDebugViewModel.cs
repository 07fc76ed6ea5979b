/*
 * Backs the debug viewer with fixed key/label option lists, the current selection in each list,
 * one string-parameter command, and a list of captured screens. The constructor fills the
 * language, form factor and recipe lists and selects a default in each. The command's "SetContext"
 * action copies the selected keys and some fixed values into a per-instance context dictionary.
 * The screen handler turns player event data into UXPlayerScreenDataEntry items: GetScreenID
 * supplies the identifier and PrettyPrint supplies indented JSON. "ClearSteps" empties that list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Intuit.Dalvevik.Wte.Fuego.Player.Enums;
using Intuit.Dalvevik.Wte.Fuego.Player.EventArguments;
using Intuit.Dalvevik.Wte.Fuego.Player.EventArguments.Args;
using Intuit.Dalvevik.Wte.Fuego.Player;
using Intuit.Dalvevik.Wte.Fuego.Player.Interface.Capabilities;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.UXPlayer;
using Newtonsoft.Json;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.DebugViewer
{
    /// <summary>
    /// Form factor permutation key
    /// </summary>
    public class UXPlayerScreenDataEntry
    {
        /// <summary>
        /// Holds the indented JSON from PrettyPrint, or an empty string when the event carried no
        /// JSON.
        /// </summary>
        public string JSONData { get; set; }
        /// <summary>
        /// Holds the group id from the view definition, or the fallback text from GetScreenID when
        /// no id is present.
        /// </summary>
        public string ScreenID { get; set; }
    }

    /// <summary>
    /// View Model to support the data binding to the easy step debug viewer
    /// </summary>
    public class UXPlayerDebugViewModel : ViewModelBase
    {
        /// <summary>
        /// Each selection pairs a key with a display label. SetContext copies the Key into the
        /// context dictionary, and the Value is the label from the Load methods. Until a selection
        /// is set it is the default pair, whose Key and Value are null.
        /// </summary>
        private KeyValuePair<string, string> selectedUserProfile;
        private KeyValuePair<string, string> selectedOccupation;
        private KeyValuePair<string, string> selectedLanguage;
        private KeyValuePair<string, string> selectedAge;
        private KeyValuePair<string, string> selectedRecipe;
        private KeyValuePair<string, string> selectedFormFactor;
        private UXPlayerScreenDataEntry _selectedScreen;
        private RelayCommand<string> myActionCommand;
        /// <summary>
        /// Toggled by the "Loaded" and "Unloaded" actions. The guards make repeated Loaded or
        /// Unloaded calls leave it in the same state.
        /// </summary>
        private bool isEventSubscribedToViewDefinition = false;

        /// <summary>
        /// User Profile Collection
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> UserProfileCollection { get; set; }

        /// <summary>
        /// Occupation Collection
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> OccupationCollection { get; set; }

        /// <summary>
        /// Age Collection
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> AgeCollection { get; set; }

        /// <summary>
        /// Language Collection
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> LanguageCollection { get; set; }

        /// <summary>
        /// Form Factors Collection
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> FormFactorCollection { get; set; }

        /// <summary>
        /// Recipe Collection
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> RecipeCollection { get; set; }

        /// <summary>
        /// Selected User Profile
        /// </summary>
        public KeyValuePair<string, string> SelectedUserProfile
        {
            get
            {
                return this.selectedUserProfile;
            }
            set
            {
                this.selectedUserProfile = value;
                // The literal must match the property name exactly. If the property is renamed
                // without this string, bound controls stop refreshing. The event is raised on
                // every set, even when the value is unchanged.
                this.OnPropertyChanged("SelectedUserProfile");
            }
        }

        /// <summary>
        /// Selected Occupation
        /// </summary>
        public KeyValuePair<string, string> SelectedOccupation
        {
            get
            {
                return this.selectedOccupation;
            }
            set
            {
                this.selectedOccupation = value;
                this.OnPropertyChanged("SelectedOccupation");
            }
        }

        /// <summary>
        /// Selected Language
        /// </summary>
        public KeyValuePair<string, string> SelectedLanguage
        {
            get
            {
                return this.selectedLanguage;
            }
            set
            {
                this.selectedLanguage = value;
                this.OnPropertyChanged("SelectedLanguage");
            }
        }

        /// <summary>
        /// Selected Age
        /// </summary>
        public KeyValuePair<string, string> SelectedAge
        {
            get
            {
                return this.selectedAge;
            }
            set
            {
                this.selectedAge = value;
                this.OnPropertyChanged("SelectedAge");
            }
        }

        /// <summary>
        /// Selected Recipe
        /// </summary>
        public KeyValuePair<string, string> SelectedRecipe
        {
            get
            {
                return this.selectedRecipe;
            }
            set
            {
                this.selectedRecipe = value;
                this.OnPropertyChanged("SelectedRecipe");
            }
        }

        /// <summary>
        /// Selected Form Factors
        /// </summary>
        public KeyValuePair<string, string> SelectedFormFactor
        {
            get
            {
                return this.selectedFormFactor;
            }
            set
            {
                this.selectedFormFactor = value;
                this.OnPropertyChanged("SelectedFormFactor");
            }
        }

        /// <summary>
        /// Selected Screen
        /// </summary>
        public UXPlayerScreenDataEntry SelectedScreen
        {
            get 
            { 
                return this._selectedScreen; 
            }
            set
            {
                // ClearSteps sets this to null, so bound views must tolerate an empty selection.
                this._selectedScreen = value;    
                this.OnPropertyChanged("SelectedScreen");
            }
        }

        /// <summary>
        /// Easy Step breadcrumb steps.
        /// </summary>
        public ObservableCollection<UXPlayerScreenDataEntry> UXPlayerScreenEntries { get; set; }

        /// <summary>
        /// Gets the command that represents the action for this view model.
        /// </summary>
        public ICommand ActionCommand
        {
            get
            {
                // The command is created lazily and cached, so every binding that reads
                // ActionCommand gets the same instance.
                if (this.myActionCommand == null)
                {
                    // Forwards the command parameter string from the view straight to
                    // ExecuteAction.
                    this.myActionCommand = new RelayCommand<string>(o =>
                                                                        {
                                                                            this.ExecuteAction(o);
                                                                        });
                }

                return this.myActionCommand;
            }
        }

        /// <summary>
        /// Dispatches on exact, case-sensitive parameter strings. Any other value, including null,
        /// matches no branch and does nothing.
        /// </summary>
        private void ExecuteAction(string param)
        {
            // Uses indexer assignment rather than Add, so running SetContext again overwrites the
            // nine keys instead of throwing on duplicates. With the constructor defaults, Form
            // becomes "large", Lang "en" and Recipe "default".
            if (param == "SetContext")
            {
                context["TaxYear"] = "2014";
                context["Offering"] = "NSF";
                context["OS"] = "iOS";
                context["Form"] = SelectedFormFactor.Key;
                context["Lang"] = SelectedLanguage.Key;
                context["Version"] = "TY2014.01.001";
                context["Recipe"] = SelectedRecipe.Key;
                context["Occupation"] = SelectedOccupation.Key;
                context["Age"] = SelectedAge.Key;

            }
            else if (param == "ClearSteps")
            {
                // The list is emptied before the selection is cleared, so the selection never
                // points at an entry no longer in the list.
                this.UXPlayerScreenEntries.Clear();
                SelectedScreen = null;
            }
            else if (param == "Loaded")
            {
                // The flag is set only when it is clear, so a second Loaded leaves it set.
                if (!isEventSubscribedToViewDefinition)
                {
                    isEventSubscribedToViewDefinition = true;
                }
            }
            else if (param == "Unloaded")
            {
                // The flag is cleared only when it is set, mirroring the Loaded branch.
                if (isEventSubscribedToViewDefinition)
                {
                    isEventSubscribedToViewDefinition = false;
                }
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this dictionary exists but is
        /// empty when the constructor queries it. Only the "SetContext" action writes to it.
        /// </summary>
        private System.Collections.Generic.IDictionary<string, string> context = new System.Collections.Generic.Dictionary<string, string>();

        public UXPlayerDebugViewModel()
        {
            var uxPlayerData = Intuit.Dalvevik.Map.Factory.Ioc.TryResolve<Intuit.Dalvevik.Wte.Service.UXPlayer.IUXPlayerData>();
            if (uxPlayerData == null)
            {
                var defaultContext = new System.Collections.Generic.Dictionary<string, string>();
                defaultContext.Add("Form", "large");
                defaultContext.Add("Recipe", "default");
                defaultContext.Add("Lang", "en");
                uxPlayerData.SetContext(defaultContext);
                Map.Factory.Ioc.Register<Intuit.Dalvevik.Wte.Service.UXPlayer.IUXPlayerData>(uxPlayerData);
            }
            // Language Collection
            this.LanguageCollection = LoadLanguages();
            // The context dictionary is still empty at this point, so a key missing from it
            // leaves the fallback to the first entry in effect.
            this.SelectedLanguage = this.LanguageCollection.Where(o => context.ContainsKey("Lang") && o.Key == context["Lang"]).Count() <= 0 ? this.LanguageCollection[0] : this.LanguageCollection.Where(o => o.Key == context["Lang"]).First();

            // Form factors collection
            this.FormFactorCollection = LoadFormFactors();
            // Uses the same pattern as the language selection. With no "Form" key, the first Where
            // yields nothing, so FormFactorCollection[0] ("large") is chosen. If context held
            // "Form"="small", the second Where would return the "small" pair.
            this.SelectedFormFactor = this.FormFactorCollection.Where(o => context.ContainsKey("Form") && o.Key == context["Form"]).Count() <= 0 ? this.FormFactorCollection[0] : this.FormFactorCollection.Where(o => o.Key == context["Form"]).First();

            // Recipe collection
            this.RecipeCollection = LoadRecipes();
            // Picks the recipe whose key matches context["Recipe"], and otherwise falls back to
            // the first entry, "default".
            this.SelectedRecipe = this.RecipeCollection.Where(o => context.ContainsKey("Recipe") && o.Key == context["Recipe"]).Count() <= 0 ? this.RecipeCollection[0] : this.RecipeCollection.Where(o => o.Key == context["Recipe"]).First();

            // ClearSteps and the screen handler both use this collection, so it must exist before
            // either runs.
            this.UXPlayerScreenEntries = new ObservableCollection<UXPlayerScreenDataEntry>();
        }

        /// <summary>
        /// Fires when the view definition is fetched.
        /// </summary>
        /// <param name="sender">Event raising object.</param>
        /// <param name="e">
        /// Event data containing the information about the screen 
        /// such as Screen Number, Screen Name and Screen Type (Local or Non Local).
        /// </param>
        private void UXPlayerContainer_ViewScreenDefinitionFetched(object sender, FuegoPlayerScreenDetailsArgs e)
        {
            if (e != null || e.ViewDefinition != null)
            {
                // Builds one entry per fetched screen. The JSON is re-indented for display, and
                // the identifier comes from the view definition's group info.
                var entry = new UXPlayerScreenDataEntry() { JSONData = this.PrettyPrint(e.DataJson), ScreenID = UXPlayerDebugViewModel.GetScreenID(e) };
                // Appends at the end, so the list order matches the order in which screens were
                // fetched.
                this.UXPlayerScreenEntries.Add(entry);
            }
        }
        
        /// <summary>
        /// Gets screen identifier for the steps view model
        /// </summary>
        /// <param name="e">Event data.</param>
        /// <returns>Screen ID string</returns>
        private static string GetScreenID(FuegoPlayerScreenDetailsArgs e)
        {
            // This text is returned whenever any link in the chain below is null or the id is
            // empty.
            string id = "Screen ID not available";
            // The && operands are evaluated left to right and stop at the first false one, so a
            // deeper member is never read through a null parent.
            if (e != null && e.ViewDefinition != null && e.ViewDefinition.Data != null && e.ViewDefinition.Data.GroupInfo != null && !string.IsNullOrEmpty(e.ViewDefinition.Data.GroupInfo.Id))
            {
                id = e.ViewDefinition.Data.GroupInfo.Id;
            }

            return id;
        }

        /// <summary>
        /// Pretty printer to add all the required indents to the json data.
        /// </summary>
        /// <param name="json">Non Indented Json data</param>
        /// <returns>Json data with proper indents.</returns>
        private string PrettyPrint(string json)
        {
            // Null or empty input skips parsing and yields string.Empty.
            if (!string.IsNullOrEmpty(json))
            {
                // Parsing without a target type gives Json.NET's token tree, and re-serializing it
                // with Formatting.Indented adds line breaks and indentation. For example, {"a":1}
                // comes out on three lines with "a" indented. Malformed JSON throws from here to
                // the caller.
                var parsedJson = JsonConvert.DeserializeObject(json);
                return JsonConvert.SerializeObject(parsedJson, Newtonsoft.Json.Formatting.Indented);
            }

            return string.Empty;
        }

        /// <summary>
        /// Loads the recipes
        /// </summary>
        /// <returns>Collection of loaded recipes</returns>
        private ObservableCollection<KeyValuePair<string, string>> LoadRecipes()
        {
            // Order matters: the constructor falls back to index 0, so "default" must stay first.
            var recipes = new ObservableCollection<KeyValuePair<string, string>>();
            recipes.Add(new KeyValuePair<string, string>("default", "Default"));
            recipes.Add(new KeyValuePair<string, string>("testNewTemplates", "New Templates"));
            return recipes;
        }

        /// <summary>
        /// Load Form Factors
        /// </summary>
        /// <returns>Collection of loaded form factors</returns>
        private ObservableCollection<KeyValuePair<string, string>> LoadFormFactors()
        {
            // Index 0 ("large") is the constructor's fallback form factor.
            var formFactors = new ObservableCollection<KeyValuePair<string, string>>();
            formFactors.Add(new KeyValuePair<string, string>("large", "Large"));
            formFactors.Add(new KeyValuePair<string, string>("small", "Small"));
            return formFactors;
        }

        /// <summary>
        /// Load Languages
        /// </summary>
        /// <returns>Collection of loaded languages</returns>
        private ObservableCollection<KeyValuePair<string, string>> LoadLanguages()
        {
            // Index 0 ("en") is the constructor's fallback language.
            var languages = new ObservableCollection<KeyValuePair<string, string>>();
            languages.Add(new KeyValuePair<string, string>("en", "English"));
            languages.Add(new KeyValuePair<string, string>("es", "Spanish"));
            return languages;
        }

        /// <summary>
        /// Load Ages
        /// </summary>
        /// <returns>Collection of loaded Ages</returns>
        private ObservableCollection<KeyValuePair<string, string>> LoadAges()
        {
            // The keys are the values SetContext would copy under "Age" when one of these pairs is
            // selected.
            var ages = new ObservableCollection<KeyValuePair<string, string>>();
            ages.Add(new KeyValuePair<string, string>("under65", "Under 65"));
            ages.Add(new KeyValuePair<string, string>("senior", "65 Crossed"));
            return ages;
        }

        /// <summary>
        /// Load Occupations
        /// </summary>
        /// <returns>Collection of loaded occupations</returns>
        private ObservableCollection<KeyValuePair<string, string>> LoadOccupations()
        {
            // The keys are the values SetContext would copy under "Occupation" when one of these
            // pairs is selected.
            var occupations = new ObservableCollection<KeyValuePair<string, string>>();
            occupations.Add(new KeyValuePair<string, string>("unspecified", "Non Military"));
            occupations.Add(new KeyValuePair<string, string>("military", "Military"));
            return occupations;
        }
    }
}
