/*
 * Attribute that carries a column name for a property or field; the constructor stores it in the
 * settable Name.
 */
using System;

namespace Dapper.Contrib.Extensions
{
    /// <summary>
    /// The column name to use
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ColumnAttribute : Attribute
    {
        public ColumnAttribute(string columnName)
        {
            Name = columnName;
        }

        public string Name { get; set; }

    }
}
