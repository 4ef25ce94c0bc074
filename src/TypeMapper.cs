using Dapper;
using System;
using System.Linq;
using System.Reflection;

namespace Core
{
    /// <summary>
    /// <see cref="Dapper.SqlMapper"/> type mapper initializer.
    /// </summary>
    public static class TypeMapper
    {
        /// <summary>
        /// Creates <see cref="ColumnAttributeTypeMapper{T}"/> for all classes that are in provided namespace.
        /// </summary>
        /// <param name="namespace">Class namespace</param>
        public static void Initialize(string @namespace)
        {
            // Only types in the executing assembly are scanned, and the namespace must match
            // exactly, so nested namespaces are not included.
            Assembly.GetExecutingAssembly().GetTypes()
                .Where(type => type.IsClass && type.Namespace == @namespace)
                .ToList()
                .ForEach(type =>
                {
                    // A closed generic mapper is built at runtime because the type is only known
                    // through reflection.
                    var mapper = (SqlMapper.ITypeMap)Activator
                        .CreateInstance(typeof(ColumnAttributeTypeMapper<>).MakeGenericType(type));

                    // This replaces any type map already registered for the type. It must run
                    // before the first query for that type, because Dapper caches its
                    // materialisers.
                    SqlMapper.SetTypeMap(type, mapper);
                });
        }
    }
}
