/*
 * An attribute that carries one column name, given to the constructor and read or replaced through
 * ColumnName.
 */
namespace Velvetro.DataAccess.Common
{
    using System;

    public class ColumnNameAttribute : Attribute
    {
        private string columnName;

        public string ColumnName
        {
            get
            {
                return this.columnName;
            }
            set
            {
                this.columnName = value;
            }
        }

        /// <summary>
        /// The name goes through the property setter unchecked, so null or empty names are stored
        /// as given.
        /// </summary>
        public ColumnNameAttribute(string columnName)
        {
            this.ColumnName = columnName;
        }
    }
}
