/*
 * Base type for every context node. It holds a key, a parent link and a data model type, all of
 * them plain settable properties with no validation or linking logic.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data
{
    public class ObjectContext
    {
        private ContextKey myKey;
        public ContextKey Key
        {
            get { return myKey; }
            set { myKey = value; }
        }

        private ObjectContext myParent;
        public ObjectContext Parent
        {
            get { return myParent; }
            set { myParent = value; }
        }

        private DataModelType myDataModel;
        public DataModelType DataModel
        {
            get { return myDataModel; }
            set { myDataModel = value; }
        }
    }
}
