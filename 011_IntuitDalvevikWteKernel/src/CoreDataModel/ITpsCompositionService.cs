/*
 * Template listing contract where callers pass in lists for the methods to fill. Formset templates
 * are listed first, then the form templates of one formset.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
   using System.Collections.Generic;
   using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;

public interface ITpsCompositionService
   {
      void GetFormSetTemplateList(IList<TpsFormSetTemplate> templateList);
      void GetFormTemplateList(TpsFormSetTemplate formSetTemplate, IList<TpsFormTemplate> templateList);
      void ExtractTpsDataModelAsXml(string converterName);
   }
}
