using System;

namespace Core
{
    /// <summary>
    /// Column <see cref="Attribute"/> to link class to a DB column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ColumnAttribute : Attribute
    {
        /// <summary>
        /// Name of the DB column that is linked with this property.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Is this column is the primary key of the table.
        /// </summary>
        public bool IsPrimaryKey { get; set; }
        /// <summary>
        /// Name of the table, to which, this column is foreign key.
        /// </summary>
        public string ReferencedTable { get; set; }
        /// <summary>
        /// Name of the column in a table, to which, this column is foreign key.
        /// </summary>
        public string ReferencedColumn { get; set; }
        /// <summary>
        /// Is this field TEXT (no character limit) or VARCHAR (limited character count).
        /// </summary>
        public bool IsText { get; set; }

        /// <summary>
        /// Creates new instance of <see cref="ColumnAttribute"/>.
        /// </summary>
        /// <param name="name">DB column name.</param>
        public ColumnAttribute(string name)
        {
            // Only this constructor sets IsText explicitly; the others leave it at the bool
            // default of false.
            Name = name;
            IsPrimaryKey = false;
            // Empty strings rather than null mark "no foreign key", so callers can compare to ""
            // without a null check.
            ReferencedTable = "";
            ReferencedColumn = "";
            IsText = false;
        }
        /// <summary>
        /// Creates new instance of <see cref="ColumnAttribute"/>.
        /// </summary>
        /// <param name="name">DB column name.</param>
        /// <param name="isPrimaryKey">Is primary key.</param>
        public ColumnAttribute(string name, bool isPrimaryKey)
        {
            // IsText is not assigned here and stays false by default.
            Name = name;
            this.IsPrimaryKey = isPrimaryKey;
            ReferencedTable = "";
            ReferencedColumn = "";
        }
        /// <summary>
        /// Creates new instance of <see cref="ColumnAttribute"/>.
        /// </summary>
        /// <param name="name">DB column name.</param>
        /// <param name="table">References table name.</param>
        /// <param name="column">References column name.</param>
        public ColumnAttribute(string name, string table, string column)
        {
            Name = name;
            IsPrimaryKey = false;
            ReferencedTable = table;
            ReferencedColumn = column;
        }
        /// <summary>
        /// Creates new instance of <see cref="ColumnAttribute"/>.
        /// </summary>
        /// <param name="isPrimaryKey">Is primary key.</param>
        public ColumnAttribute(bool isPrimaryKey)
        {
            // An empty Name never equals a real column name, so the column-attribute mapper cannot
            // match this property by name.
            Name = "";
            this.IsPrimaryKey = isPrimaryKey;
            ReferencedTable = "";
            ReferencedColumn = "";
        }
        /// <summary>
        /// Creates new instance of <see cref="ColumnAttribute"/>.
        /// </summary>
        /// <param name="table">References table name.</param>
        /// <param name="column">References column name.</param>
        public ColumnAttribute(string table, string column)
        {
            // This overload has the same two-string shape as nothing else, but (string, bool) and
            // (string, string, string) are separate, so a two-string call always lands here with
            // an empty Name.
            Name = "";
            IsPrimaryKey = false;
            ReferencedTable = table;
            ReferencedColumn = column;
        }
    }
}
