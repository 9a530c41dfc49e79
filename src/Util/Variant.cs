using System;
using System.Runtime.InteropServices;
using Pr22.Prins;

namespace Pr22.Util
{
    /*! A node of a tree that the native API holds: a tag, a value and sub-nodes
    */
    public class Variant
    {
        internal gxVARIANT _variant;

        /*! Takes over a reference that the native API gave
        */
        internal Variant(gxVARIANT variant)
        {
            _variant = variant;
        }

        /*! Takes a new reference to the same node
        */
        public Variant(Variant variant)
        {
            _variant = variant._variant;
            GX_CALL.CallDirect(Calls.REFVARIANT, _variant);
        }

        /*! Releases this reference
        */
        public void Leave()
        {
            GX_CALL.CallDirect(Calls.LEAVEVARIANT, _variant);
        }

        /*! Sub-node by index
        */
        public Variant this[int index]
        {
            get { return GetChild(index); }
        }

        /*! Sub-node by index
        */
        public Variant GetChild(int index)
        {
            return Child((int)VariantPos.vpFlags.ByIndex, 0, index);
        }

        /*! The order-th sub-node with the tag
        */
        public Variant GetChild(int tag, int order)
        {
            return Child((int)VariantPos.vpFlags.ByOrderAndId, tag, order);
        }

        /*! The first sub-node with the tag
        */
        public Variant member(int tag)
        {
            return GetChild(tag, 0);
        }

        private Variant Child(int flags, int tag, int index)
        {
            GX_PARM_GETCHILD parm = new GX_PARM_GETCHILD();
            parm.Parent = _variant;
            parm.Flags = flags;
            parm.Id = tag;
            parm.Index = index;
            parm = (GX_PARM_GETCHILD)GX_CALL.CallDirect(Calls.GETCHILD, parm);
            return new Variant(parm.Target);
        }

        /*! The node that a path finds, e.g. "C,D=2/L,D=-805306368,X=1"
        */
        public Variant GetItemByPath(string path)
        {
            GX_PARM_GETITEMBYPATH parm = new GX_PARM_GETITEMBYPATH();
            parm.Parent = _variant;
            parm.Path = new SysString(path);
            using (parm.Path)
                parm = (GX_PARM_GETITEMBYPATH)GX_CALL.CallDirect(Calls.GETITEMBYPATH, parm);
            return new Variant(parm.Target);
        }

        /*! Number of sub-nodes
        */
        public int NChildren
        {
            get
            {
                GX_PARM_NCHILDREN parm = new GX_PARM_NCHILDREN();
                parm.Variant = _variant;
                parm = (GX_PARM_NCHILDREN)GX_CALL.CallDirect(Calls.NCHILDREN, parm);
                return parm.N;
            }
        }

        /*! Number of items
        */
        public int NItems
        {
            get { return NChildren; }
        }

        private GX_PARM_GETVALUE Value(int type)
        {
            GX_PARM_GETVALUE parm = new GX_PARM_GETVALUE();
            parm.Variant = _variant;
            parm.Type = type;
            return (GX_PARM_GETVALUE)GX_CALL.CallDirect(Calls.GETVALUE, parm);
        }

        /*! The integer value
        */
        public int ToInt()
        {
            return Value(1).Value;
        }

        /*! The string value
        */
        public override string ToString()
        {
            return Marshal.PtrToStringUTF8(Value(2).Data);
        }

        /*! The integer array value
        */
        public int[] ToIntArray()
        {
            GX_PARM_GETVALUE parm = Value(3);
            int[] result = new int[parm.Value];
            Marshal.Copy(parm.Data, result, 0, result.Length);
            return result;
        }
    }
}
