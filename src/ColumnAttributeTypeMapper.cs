using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core
{
    /// <summary>
    /// Additional TypeMapper that is used to map <see cref="Dapper.SqlMapper"/> queries to <see cref="ColumnAttribute"/>
    /// </summary>
    public class FallBackTypeMapper : SqlMapper.ITypeMap
    {
        private readonly IEnumerable<SqlMapper.ITypeMap> _mappers;

        /// <summary>
        /// Creates new instance of <see cref="FallBackTypeMapper"/>.
        /// </summary>
        public FallBackTypeMapper(IEnumerable<SqlMapper.ITypeMap> mappers)
        {
            _mappers = mappers;
        }

        /// <summary>
        /// Finds constructor by name and types.
        /// </summary>
        /// <param name="names">Column names.</param>
        /// <param name="types">Column types.</param>
        public System.Reflection.ConstructorInfo FindConstructor(string[] names, Type[] types)
        {
            // Mappers are asked in list order and the first non-null answer wins, so earlier
            // mappers take precedence over later ones.
            foreach (var mapper in _mappers)
            {
                try
                {
                    var result = mapper.FindConstructor(names, types);

                    // A null result means "not found here" and falls through to the next mapper.
                    if (result != null)
                    {
                        return result;
                    }
                }
                catch (NotImplementedException)
                {
                }
            }
            // Null tells Dapper that no mapper could supply a constructor.
            return null;
        }
        /// <summary>
        /// Finds explicit constructor.
        /// </summary>
        public System.Reflection.ConstructorInfo FindExplicitConstructor()
        {
            // Always null, so no constructor is ever forced and Dapper falls back to
            // FindConstructor.
            return null;
        }
        /// <summary>
        /// Gets constructor parameter by column name.
        /// </summary>
        /// <param name="constructor">Constructor.</param>
        /// <param name="columnName">DB column name.</param>
        public SqlMapper.IMemberMap GetConstructorParameter(System.Reflection.ConstructorInfo constructor, string columnName)
        {
            foreach (var mapper in _mappers)
            {
                try
                {
                    var result = mapper.GetConstructorParameter(constructor, columnName);
                    if (result != null)
                        return result;
                }
                catch (NotImplementedException)
                {
                }
            }
            // Null means no mapper knows this column for this constructor.
            return null;
        }
        /// <summary>
        /// Gets member by column name.
        /// </summary>
        /// <param name="columnName">Column name.</param>
        public SqlMapper.IMemberMap GetMember(string columnName)
        {
            foreach (var mapper in _mappers)
            {
                try
                {
                    // A mapper that throws NotImplementedException is skipped as if it had
                    // returned null; any other exception propagates to the caller.
                    var result = mapper.GetMember(columnName);
                    if (result != null)
                        return result;
                }
                catch (NotImplementedException)
                {
                }
            }
            // Null makes Dapper skip the column, so an unmapped column is silently ignored rather
            // than raising an error.
            return null;
        }
    }

    /// <summary>
    /// Basic query type mapper for <see cref="ColumnAttribute"/>.
    /// </summary>
    /// <typeparam name="T">Object type.</typeparam>
    public class ColumnAttributeTypeMapper<T> : FallBackTypeMapper
    {
        /// <summary>
        /// Creates new instance of <see cref="ColumnAttributeTypeMapper{T}"/>.
        /// </summary>
        public ColumnAttributeTypeMapper() : base(new SqlMapper.ITypeMap[]
        {
            new CustomPropertyTypeMap(typeof(T), (type, columnName) =>

                type.GetProperties().FirstOrDefault(prop => prop.GetCustomAttributes(false).OfType<ColumnAttribute>()
                                       .Any(attribute => attribute.Name == columnName))
            ),
            new DefaultTypeMap(typeof(T)),
        })
        { }
    }
}
