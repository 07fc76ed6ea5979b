/*
 * Field node in the context tree that holds a description, a value and a personal-data flag.
 * ParentContext is typed as ContainerContext and is stored separately from the inherited Parent,
 * and this class keeps the two unlinked. ToString returns the description.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data
{
    public class FieldContext : ObjectContext
    {
        private string myDescription;
        public string Description
        {
            get { return myDescription; }
            set { myDescription = value; }
        }

        private ContainerContext myParentContext;
        public ContainerContext ParentContext
        {
            get { return myParentContext; }
            set { myParentContext = value; }
        }

        /// <summary>The field holds personal data (masked while the screen is shared).</summary>
        public bool IsPII { get; set; }

        public override string ToString()
        {
            return Description;
        }

        private string myValue;
        public string Value
        {
            get { return myValue; }
            set { myValue = value; }
        }
    }
}
