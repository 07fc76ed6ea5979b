/*
 * Reads the data acquisition settings for an import step from the interview as '^'-separated,
 * URL-encoded strings. It fills the display properties and the list of identification fields from
 * them, and writes the user's entered values back in the same encoding. Both reads happen in the
 * constructor, so the interview must already hold the context and field data when the view model
 * is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.ViewModel;
using static Intuit.Dalvevik.Map.ViewModel.MaskBehavior;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using System.Web;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Import
{
    public class ImportDataAcquisitionViewModel : CommandViewModelBase
    {
        #region properties prased from DataAcquisitionContext
        /// <summary>
        /// One entry per parsed identification field, in the order the interview sent them.
        /// </summary>
        public List<Identifaction> IdFields { set;  get; }
        public string  Title {  set; get; }
        public string Logo { set; get; }
        public string Explanatory { set; get; }
        public string HelpText { set; get; }
        public string UrlText { set; get; }
        public string Url { set; get; }
        #endregion
        #region constants
        /// <summary>
        /// Keys passed to the interview's easy step values for reading the context, reading the
        /// field definitions and writing the entered values.
        /// </summary>
        private const string kGetAcquisitionContext = "Import.GetDataAcquisitionContextData";
        private const string kGetAcquisitionIdFields = "Import.GetDataAcquisitionIdFieldsData";
        private const string kSetAcquisitionIdFields = "Import.SetDataAcquisitionIdFieldsData";
        #endregion
        #region constructor 

        /// <summary>
        /// default constructor
        /// </summary>
        public ImportDataAcquisitionViewModel()
        {
            string dataAcquisitionData = Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>().GetEasyStepValue(kGetAcquisitionContext);
            string dataAcquisitionIDFields = Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>().GetEasyStepValue(kGetAcquisitionIdFields);
            ParseDataAcquisition(dataAcquisitionData);
            ParseIdFields(dataAcquisitionIDFields);
        }
        #endregion
        #region public  methods 
       
        public void SetIdenificationFields(List<string> idFieldList)
        {
            
            string allIdentFields;
            // Values are URL encoded and joined with '^', starting with the list's last item and
            // then the rest in order. For ["a b", "c", "d"] the result is "d^a+b^c". The list
            // needs at least one entry.
            string lastItem = idFieldList[idFieldList.Count - 1];
            allIdentFields = HttpUtility.UrlEncode(lastItem);
            for (int i = 0; i < (idFieldList.Count - 1); i++)
            {
                allIdentFields += "^";
                allIdentFields += HttpUtility.UrlEncode(idFieldList[i]);
            }
            Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>().SetEasyStepValue(kSetAcquisitionIdFields , allIdentFields);
        }
        #endregion
        #region private methods  

        private string Decode(string toDecode)
        {
            return HttpUtility.UrlDecode(toDecode);
        }
        private void ParseDataAcquisition(string acquisitionContext)
        {
            // The context must hold at least six '^'-separated parts, in the order title, logo,
            // explanatory text, help text, link text and link URL; extra parts are ignored.
            string[] contextParts = acquisitionContext.Split('^');
            if (contextParts[0] != null)
                Title = Decode(contextParts[0]);
            if (contextParts[1] != null)
                Logo = Decode(contextParts[1]);
            if (contextParts[2] != null)
                Explanatory = Decode(contextParts[2]);
            if (contextParts[3] != null)
                HelpText = Decode(contextParts[3]);
            if (contextParts[4] != null)
                UrlText = Decode(contextParts[4]);
            if (contextParts[5] != null)
                Url = Decode(contextParts[5]);
           
        }

         private void ParseIdFields(string idFields)
         {
             // Each '^' entry describes one field as ';'-separated prompt, default text, type and
             // visibility.
             string[] idFieldEntries = idFields.Split('^');
             
             IdFields = new List<Identifaction>();
             foreach (string item in idFieldEntries)
             {
                 Identifaction tmpIdentFD = new Identifaction();
                 
                 string[] fields = item.Split(new char[] { ';' });
                 // Entries with fewer than four parts are dropped, so an empty input string yields
                 // an empty IdFields list.
                 if( fields != null && fields.Count() >= 4)
                 {

                     if (fields[0] != null)
                         tmpIdentFD.FieldPrompt = Decode(fields[0]);
                     else
                         tmpIdentFD.FieldPrompt = string.Empty;
                     
                     if (fields[1] != null)
                         tmpIdentFD.DefaultText = Decode(fields[1]);
                     else
                         tmpIdentFD.DefaultText = string.Empty;
                     if (fields[2] != null)
                     {
                         // Type names compare exactly: "ssn", "dollar" and "ein" pick their masks,
                         // and any other value, including "SSN", falls back to NonZero.
                         string ftype = Decode(fields[2]);
                         if (ftype.Equals("ssn"))
                             tmpIdentFD.FieldType = MaskType.SSN;
                         else if (ftype.Equals("dollar"))
                             tmpIdentFD.FieldType = MaskType.Dollar;
                         else if (ftype.Equals("ein"))
                             tmpIdentFD.FieldType = MaskType.EIN;
                         else
                             tmpIdentFD.FieldType = MaskType.NonZero;    // just an integer

                     }
                     if (fields[3] != null)
                     {
                         // Only the exact decoded word "visible" shows the text; anything else
                         // hides it.
                         if(Decode(fields[3]).Equals("visible"))
                             tmpIdentFD.TextVisible = true;
                         else
                             tmpIdentFD.TextVisible = false;
                     }
                     IdFields.Add(tmpIdentFD);
                 }//if
             }
         }
        #endregion
        #region internalclass and property

        /// <summary>
        /// Holds one parsed identification field; FieldType is a public field, not a property.
        /// </summary>
        public class Identifaction
        {
            public string FieldPrompt { get; set; }
            public string DefaultText { get; set; }
            public bool TextVisible { get; set; }
           public  MaskType FieldType;
        }

        #endregion
    }
}
