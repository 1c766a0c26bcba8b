/*
 * Reads an attribute whose positional index 1 is a string array of models and whose positional
 * index 0 is a comma-separated number string, parsed once on first access into a list of doubles.
 * A named argument supplies a CoercionStyle that defaults to None when absent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EvneVex.Utility;
using Microsoft.Cci;
using ZennoVex.Nimbus.Build.Tasks;

internal sealed class NumericListAttributeView : ModelsAttributeBase {
    private readonly Lazy<IList<double>> coordinates;

	internal NumericListAttributeView(ICustomAttribute attribute) : base(attribute) {
        coordinates = new Lazy<IList<double>>(ParseCoordinates);
    }

    internal override IList<string> Models {
        get {
            return GetValue<string[]>(1).ToList();
        }
    }

    internal IList<double> GetCoordinates {
        get {
            return coordinates.Value;
        }
    }

    /// <summary>
    /// The default of CoercionStyle.None is returned when the named argument is missing from the
    /// attribute.
    /// </summary>
    internal CoercionStyle CoercionStyle {
        get {
            return GetValue<CoercionStyle>(CoercionStyle.None, ShiftedTextInterner.ShiftCharsAndIntern("ᒬᓘᓎᓛᓌᓒᓘᓗᒼᓝᓢᓕᓎ"));
        }
    }

    /// <summary>
    /// Entries are split the same way as model lists and parsed with the invariant culture, so the
    /// decimal separator is always a period whatever the build machine's culture.
    /// </summary>
    private IList<double> ParseCoordinates() {
        string arg0 = GetValue<string>(0);

        var returnList = new List<double>();
        foreach(var valueString in StringUtility.RemoveWhiteSpace(arg0).Split(new [] {','}, StringSplitOptions.RemoveEmptyEntries)) {
            double value;
            // For example, 1.5,x,2e3 gives 1.5, NaN and 2000, because Float accepts the exponent
            // form.
            if(double.TryParse(valueString, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value)) {
                returnList.Add(value);
            } else {
                // An unparsable entry becomes NaN instead of being skipped, so each position in
                // the result still lines up with its entry in the source string.
                returnList.Add(double.NaN);
            }
        }

        return returnList;
    }
}
