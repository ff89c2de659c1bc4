/*
 * Helpers for the SQLite layer: resolving a type's table name, building placeholder lists for
 * parameterised SQL, pulling primary keys out of entities, and small string and path checks.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using ValnoRo.Core.Unit.Database.Models;
using SQLite;

namespace ValnoRo.Core.Unit.Database.Extensions
{
    public static class Extentions
    {
        /// <summary>
        /// Returns the Name of the type's SQLite TableAttribute if one is present, and otherwise
        /// the type's own name.
        /// </summary>
        public static string GetTableNameAttribute(this Type type)
        {
            string name = type.Name;
            var attributes = type.GetTypeInfo().GetCustomAttributes();
            var tableAttribute = attributes.OfType<TableAttribute>().FirstOrDefault();
            if (tableAttribute != null)
            {
                name = tableAttribute.Name;
            }
            return name;
        }

        /// <summary>
        /// Builds a comma-separated list of counter question-mark placeholders, so 3 gives "?,?,?".
        /// Zero or a negative count throws.
        /// </summary>
        public static string GetParameterQuery(this int counter)
        {
            if (counter <= 0)
            {
                throw new Exception("Counter cannot be less than 0");
            }
            StringBuilder sb = new StringBuilder();
            var param = "?,";
            for (int i = 0; i < counter - 1; i++)
            {
                sb.Append(param);
            }
            sb.Append("?");
            return sb.ToString();
        }

        /// <summary>
        /// Yields the DBId of each entity that has one; entities whose DBId is null are skipped.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<int> GetPkIds<T>(this System.Collections.Generic.IEnumerable<T> list)
            where T : Entity
        {
            return list.Where(x => x.DBId.HasValue).Select(x => x.DBId.Value);
        }

        /// <summary>
        /// Any path containing a forward slash counts as local, so a bare file name returns false.
        /// </summary>
        public static bool IsLocalPath(this string filePath)
        {
            return filePath.Contains("/");
        }

        public static string GetFileName(this string path)
        {
            return System.IO.Path.GetFileName(path);
        }

        /// <summary>
        /// Joins the items with commas using their string forms. Null or empty input gives an empty
        /// string.
        /// </summary>
        public static string JoinEnumerable(this System.Collections.Generic.IEnumerable<object> list)
        {
            if (list == null || list.Count() == 0)
            {
                return string.Empty;
            }

            return string.Join(",", list);
        }
    }
}
