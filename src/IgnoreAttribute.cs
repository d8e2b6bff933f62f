using System;

namespace Dapper.Contrib.Extensions
{
    /// <summary>
    /// Specifies that this property should not be used when 
    /// SELECT, INSERT, or UPDATE SQL statements are built.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : Attribute
    {
        /// <summary>
        /// With no argument the member is left out of reads, inserts and updates.
        /// </summary>
        public IgnoreAttribute(){
            Type = IgnoreType.All;
        }

        public IgnoreAttribute(IgnoreType type)
        {
            Type = type;
        }

        public IgnoreType Type { get; set; }
    }

    /// <summary>
    /// All is zero, so a default or unset IgnoreType ignores everything. The combined values name
    /// two operations each; GetIgnore depends on these names.
    /// </summary>
    public enum IgnoreType
    { 
        All=0,
        Select,
        Insert,
        Update,
        SelectAndInsert,
        SelectAndUpdate,
        InsertAndUpdate,

    }
}
