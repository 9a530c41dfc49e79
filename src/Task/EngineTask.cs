using System.Collections.Generic;
using Pr22.Processing;

namespace Pr22.Task
{
    /*! A list of field codes; a negative code excludes the field
    */
    public class EngineTask
    {
        public readonly List<int> Fields = new List<int>();

        /*! Adds a field reference's code
        */
        public void Add(FieldReference field)
        {
            Fields.Add(field.Code);
        }
    }
}
