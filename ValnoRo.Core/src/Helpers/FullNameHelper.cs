using System.Linq;

namespace ValnoRo.Core.Helpers
{
    public static class FullNameHelper
    {
        /// <summary>
        /// Joins the non-empty parts with single spaces, e.g. "Ivanova", null, "Petrovna" gives
        /// "Ivanova Petrovna".
        /// </summary>
        public static string GetFullName(string lastName, string name, string paternalName)
        {
            return string.Join(" ", new[] { lastName, name, paternalName }.Where(x => !string.IsNullOrWhiteSpace(x)));
        }
    }
}
