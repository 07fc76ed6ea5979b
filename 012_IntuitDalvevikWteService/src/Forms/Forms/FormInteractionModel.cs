namespace Intuit.Dalvevik.Wte.Service.Forms.Forms
{
    /// <summary>
    /// A field of a form: the form's address, the field and the element within it.
    /// </summary>
    public class FieldDescriptor
    {
        public string FormAddress { get; set; }
        public int FieldIndex { get; set; }
        public int ElementIndex { get; set; }
    }

    /// <summary>
    /// How the fields of a form lead to one another when the form is shown.
    /// </summary>
    public interface IFormInteractionModel
    {
        FieldDescriptor GetFirstAssociatedField(string formAddress, FieldDescriptor field);
    }

    /// <summary>
    /// No field of the engine's forms is mapped to another here, so a field is its own first
    /// associated field.
    /// </summary>
    public class FormInteractionModel : IFormInteractionModel
    {
        public FieldDescriptor GetFirstAssociatedField(string formAddress, FieldDescriptor field)
        {
            return field;
        }
    }
}
