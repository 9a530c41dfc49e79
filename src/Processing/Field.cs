using Pr22.Prins;
using Pr22.Util;

namespace Pr22.Processing
{
    /*! A field of a document
    */
    public class Field
    {
        private readonly Variant Node;

        internal Field(gxModule handle, Variant node, FieldReference reference, Variant document)
        {
            Node = node;
        }

        /*! The field's node in the document tree
        */
        public Variant ToVariant()
        {
            return new Variant(Node);
        }
    }
}
