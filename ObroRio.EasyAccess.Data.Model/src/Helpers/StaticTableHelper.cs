using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ObroRio.EasyAccess.Data.Model.Helpers
{
    /// <summary>
    /// The rows of a fixed lookup table as its type declares them: each public constant is a row,
    /// its value the Id and its name the localization key (as the database seed writes them).
    /// </summary>
    public static class StaticTableHelper
    {
        public static Dictionary<int, string> GetTableIdToNameMapping(Type localizationKeyCodeTableType)
        {
            return localizationKeyCodeTableType
                .GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.IsLiteral && f.FieldType == typeof(int))
                .ToDictionary(f => (int)f.GetRawConstantValue(), f => f.Name);
        }
    }
}
