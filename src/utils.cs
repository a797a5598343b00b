using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// Reads values out of the data tables: any boxed number or numeric string converts, and a
/// missing or unconvertible value gives the default.
/// </summary>
public class utils
{
	public static float GetFloat(object o, float def = 0)
	{
		double d;
		return ToDouble(o, out d) ? (float)d : def;
	}

	public static int GetInt(object o, int def = 0)
	{
		double d;
		return ToDouble(o, out d) ? (int)d : def;
	}

	public static bool GetBool(object o, bool def = false)
	{
		if (o is bool)
			return (bool)o;
		double d;
		return ToDouble(o, out d) ? d != 0 : def;
	}

	public static IList GetList(object o)
	{
		return o as IList ?? new ArrayList();
	}

	public static Hashtable GetTable(object o)
	{
		return o as Hashtable ?? new Hashtable();
	}

	// Unclamped, so eased curves such as 2t - t³ may overshoot the target.
	public static float Lerp(float a, float b, float t)
	{
		return a + (b - a) * t;
	}

	static bool ToDouble(object o, out double d)
	{
		d = 0;
		if (o is string)
			return double.TryParse((string)o, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
		if (!(o is IConvertible) || o is bool)
			return false;
		try {
			d = Convert.ToDouble(o, CultureInfo.InvariantCulture);
			return true;
		} catch (Exception) {
			return false;
		}
	}
}
