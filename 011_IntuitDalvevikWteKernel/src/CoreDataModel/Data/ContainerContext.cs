/*
 * Container node in the context tree that adds a description. ToString returns that description,
 * which stays null until it is set.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data
{
    public class ContainerContext : ObjectContext
    {
        private string myDescription;
        public string Description
        {
            get { return myDescription; }
            set { myDescription = value; }
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
