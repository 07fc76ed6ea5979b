namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Where a field stands in the return: form, field and element index.
    /// </summary>
    public class FormFieldAddress
    {
        public FormFieldAddress(string formId, string fieldId, int elementIndex)
        {
            FormId = formId;
            FieldId = fieldId;
            ElementIndex = elementIndex;
        }

        public string FormId { get; private set; }

        public string FieldId { get; private set; }

        public int ElementIndex { get; private set; }

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(FormId) || string.IsNullOrEmpty(FieldId);
        }
    }
}
