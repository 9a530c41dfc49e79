#pragma warning disable 1591

namespace Pr22.Util
{
    public class VariantPos 
    {
        /// <summary> location the find the method. binary mask </summary>
        internal int flags;

        /// <summary> manual index, if specified by the user. </summary>
        internal int ix;

        /// <summary> is of the tag, if specified by the user, zero otherwise </summary>
        internal int id;

        /// <summary> name of the tag, if specefied by the user, null otherwise </summary>
        internal string name;
        
        
        /// <summary>
		/// Internal costructor, one for each static construct, use for caching purpose.
		/// </summary>
		private VariantPos()
		{
			this.flags = 0;
			this.ix    = 0;
			this.id    = 0;
			this.name  = null;
		}

		
		/// <summary>
		/// Private constructor. The position has the specified flags, index, id and Name.
		/// </summary>
		private VariantPos(int _flags, int _ix, int _id, string _name)
		{
			this.flags = _flags;
			this.ix    = _ix;
			this.id    = _id;
			this.name  = _name;
		}
    
        /// <summary>
        /// Values are bit flags: the combined members are ORs of the single ones, e.g. ByIndexAndId
        /// = ByIndex | ById = 3.
        /// </summary>
        internal enum vpFlags
		{
			ByIndex = 2,
			ById = 1,
			ByIndexAndId = 3,
			ByOrderAndId = 4,
			ByName = 8,
			ByIndexAndName = 10,
			ByOrderAndName = 32,
			Append = 256,
			Last = 512,
		};

        /// <summary>
		/// Gets the Position with specified index, search for the item at
		/// the specified position in the variant.
		/// </summary>
		public static VariantPos ByIndex(int ix)
		{
			return new VariantPos((int)vpFlags.ByIndex, ix, 0, null);
		}

		/// <summary>
		/// Gets the Position with specified tag, search for the first item
		/// with specified tag in the variant.
		/// </summary>
		public static VariantPos ById(int id)
		{
			return VariantPos.ById(id, 0);
		}

		/// <summary>
		/// Gets the Position with specified tag and order, search for the item at
		/// the specified position in the variant with specified tag.
		/// </summary>
		public static VariantPos ById(int id, int ix)
		{
			// Despite the enum names, both ById overloads use ByOrderAndId; the single-argument
			// form means occurrence 0 of that tag.
			return new VariantPos((int)vpFlags.ByOrderAndId, ix, id, null);
		}

		/// <summary>
		/// Gets the Position with specified name, search for the first item
		/// with specified name in the variant.
		/// </summary>
		public static VariantPos ByName(string name)
		{
			return VariantPos.ByName(name, 0);
		}

		/// <summary>
		/// Gets the Position with specified name and order, search for the item at
		/// the specified position in the variant with specified name.
		/// </summary>
		public static VariantPos ByName(string name, int ix)
		{
			// ByOrderAndName is used here: ix counts only items that have this name.
			return new VariantPos((int)vpFlags.ByOrderAndName, ix, 0, name);
		}
    
		/// <summary>
		/// Gets the Position for use with append.
		/// </summary>
		public static VariantPos Last
		{
			get
			{
				return new VariantPos((int)vpFlags.Last, 0, 0, null);
			}
		}

		/// <summary>
		/// Gets the Postion with applend flag to current flags.
		/// </summary>
		public VariantPos Append
		{
			get
			{
				// This mutates and returns the same instance instead of making a copy, so the
				// Append flag stays on this object.
				this.flags |= (int)vpFlags.Append;
				return this;
			}
		}
    }
}
