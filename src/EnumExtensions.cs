/*
 * Reads the [Description] text of an enum value; BaseApiCommand uses it to turn result codes into
 * readable error messages.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace DPSCli
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Values are compared as Int32, and the first matching member with a Description attribute
        /// wins. A non-enum argument or a member without the attribute yields an empty string, so
        /// the error line in ManageErrorResult then starts with just a space.
        /// </summary>
        public static string GetDescription<T>(this T enumerationValue) where T : IConvertible
        {
            if (enumerationValue is Enum)
            {
                Type type = enumerationValue.GetType();
                foreach (int val in Enum.GetValues(type))
                {
                    if (val == enumerationValue.ToInt32(CultureInfo.InvariantCulture))
                    {
                        var memInfo = type.GetMember(type.GetEnumName(val));
                        if (memInfo[0].GetCustomAttributes(typeof (DescriptionAttribute), false).FirstOrDefault() is DescriptionAttribute descriptionAttribute)
                            return descriptionAttribute.Description;
                    }
                }
            }

            return string.Empty;
        }
    }
}
