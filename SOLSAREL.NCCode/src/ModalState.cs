using System.Collections.Generic;

namespace SOLSAREL.NCCode;

/// <summary>
/// The last value written for each modal word, so that a repeated value can be left off the line.
/// </summary>
public class ModalState
{
	private readonly Dictionary<string, object> values = new Dictionary<string, object>();

	/// <summary>
	/// A key never set holds no value; values compare with Equals, so 1 (int) is not 1.0 (double).
	/// </summary>
	public bool IsValue(string key, object value)
	{
		return values.TryGetValue(key, out var current) && Equals(current, value);
	}

	public void SetValue(string key, object value)
	{
		values[key] = value;
	}
}
