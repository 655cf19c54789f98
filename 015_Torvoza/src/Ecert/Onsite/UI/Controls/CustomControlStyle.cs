using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Midetec.Core;

namespace Ecert.Onsite.UI.Controls
{
    public class CustomControlStyle
    {

        /// <summary>
        /// Currently does nothing.
        /// </summary>
        public static void ResetGlobalStyles()
        {
        }

        /// <summary>
        /// Parses the specified style information into a series of ControlStyles.
        /// </summary>
        /// <param name="styleInformation">The style information.</param>
        /// <returns>An array of ControlStyles</returns>
        public static CustomControlStyle[] Parse(string styleInformation)
        {
            if (String.IsNullOrEmpty(styleInformation))
            {
                return new CustomControlStyle[] {};
            }
            // Each "|"-separated segment becomes one style, and empty segments are dropped, so
            // "a||b" gives two styles.
            return styleInformation
                .Split("|".ToCharArray(),StringSplitOptions.RemoveEmptyEntries)
                .Select(i => new CustomControlStyle(i)).ToArray();
        }

        /// <summary>
        /// Creates a new instance of the ControlStyle class.
        /// </summary>
        /// <param name="styleInformation">The style information.</param>
        public CustomControlStyle(string styleInformation)
        {
            // Expects "key=value" pairs split by ";", for example
            // "name=Warn;forecolor=red;font-bold=true". Keys are lower-cased, values are not.
            string[] styleParts = styleInformation.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            styleInfo = styleParts
                .ToDictionary(s => s.Split("=".ToCharArray())[0].ToLower(), s => s.Split("=".ToCharArray())[1]);

            if(styleInfo.ContainsKey("target"))
            {
                Target = styleInfo["target"];
            }
            // Name is required; a style without it throws KeyNotFoundException.
            Name = styleInfo["name"];

            if (styleInfo.ContainsKey("forecolor"))
            {
                // Only "red" and "gray" are recognised, case-sensitive; any other value leaves
                // ForeColor as Color.Empty.
                if (styleInfo["forecolor"] == "red")
                {
                    ForeColor = Color.Red;
                }
                if (styleInfo["forecolor"] == "gray")
                {
                    ForeColor = Color.Gray;
                }
            }
            if (styleInfo.ContainsKey("font-strikeout"))
            {
                Strikeout = ConvertEx.ToType<bool>(styleInfo["font-strikeout"]);
            }
            if (styleInfo.ContainsKey("font-bold"))
            {
                Bold = ConvertEx.ToType<bool>(styleInfo["font-bold"]);
            }
        }

        private Dictionary<string, string> styleInfo = new Dictionary<string, string>();

        #region Public Parameters

        /// <summary>
        /// Gets the name of the style.
        /// </summary>
        /// <value>The name of the style.</value>
        public string Name { get; private set; }
        /// <summary>
        /// Gets the target of the style.
        /// </summary>
        /// <value>The target of the style.</value>
        public string Target { get; private set; }
        /// <summary>
        /// Gets the color of the fore.
        /// </summary>
        /// <value>The color of the fore.</value>
        public Color ForeColor { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [strikeout].
        /// </summary>
        /// <value><c>true</c> if [strikeout]; otherwise, <c>false</c>.</value>
        public bool Strikeout { get; private set; }
        /// <summary>
        /// Gets a value indicating whether this <see cref="CustomControlStyle"/> is bold.
        /// </summary>
        /// <value><c>true</c> if bold; otherwise, <c>false</c>.</value>
        public bool Bold { get; private set; }

        #endregion
    }

}
