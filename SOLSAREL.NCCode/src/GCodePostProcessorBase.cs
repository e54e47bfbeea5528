/*
 * Base class for G-code post-processors, with empty virtual hooks that subclasses override to emit
 * code. `OnInit` stores the runner, and every protected helper forwards its output through that
 * runner, so nothing can be written before `OnInit`. State, tube and profile data are read live
 * from the runner rather than copied. Comment text is stripped of parentheses, and numbers are
 * formatted with a fixed culture so the output does not depend on the machine's locale.
 */
using System;
using System.Globalization;

namespace SOLSAREL.NCCode;

public class GCodePostProcessorBase : IGCodePostProcessor
{
	/// <summary>
	/// A fixed en-US culture keeps the decimal separator a period on any locale.
	/// </summary>
	private static CultureInfo Formatter = new CultureInfo("en-US");

	/// <summary>
	/// Set only in `OnInit`, and dereferenced by every helper and by `State` and `Tube`.
	/// </summary>
	protected IJD2PostRunner post;

	protected ModalState State => post.State;

	protected global::GALRERIO.Cad.CoreLib.TubeData Tube => post.Tube;

	protected global::GALRERIO.Cad.CoreLib.ProfileInfo ProfileInfo => Tube.ProfileInfo;

	public virtual void OnInit(IJD2PostRunner post)
	{
		this.post = post;
	}

	public virtual void OnStart()
	{
	}

	public UnitType UnitType { get; private set; }

	/// <summary>
	/// True when the runner has no previous point, which is the case for the first point of a path.
	/// </summary>
	public bool IsStartOfPath => post.PreviousPoint == null;

	public bool IsEndOfPath => post.NextPoint == null;

	public virtual void OnDrill()
	{
	}

	public virtual void OnFinish()
	{
	}

	public virtual void OnFinishPath(global::SOLSAREL.Models.CamPath path)
	{
	}

	public virtual void OnStartPath(global::SOLSAREL.Models.CamPath path)
	{
	}

	public virtual void OnRapid()
	{
	}

	public virtual void OnMove()
	{
	}

	public virtual void OnStartOperation()
	{
	}

	public virtual void OnEndOperation()
	{
	}

	protected void WriteHeaderValue(string key, string value)
	{
		// Header entries are written as comments of the form key=value.
		WriteComment($"{key}={value}");
	}

	protected void WriteHeaderValue(string key, double value, int digits)
	{
		WriteComment($"{key}={FormatDbl(value, digits)}");
	}

	protected void WriteEOL()
	{
		post.WriteEOL();
	}

	protected bool WriteValueModal(string key, string v)
	{
		return post.WriteValueModal(key, v);
	}

	protected bool WriteValueModal(string key, int v)
	{
		return post.WriteValueModal(key, v);
	}

	protected bool WriteValueModal(string key, bool v)
	{
		return post.WriteValueModal(key, v);
	}

	protected bool WriteValueModal(string key, double val, int digits)
	{
		return post.WriteValueModal(key, val, digits);
	}

	protected bool WriteValueModalFrm(string key, string format, double val, int digits)
	{
		return post.WriteValueModalFrm(key, format, val, digits);
	}

	protected void WriteComment(string v)
	{
		// The runner wraps comment text in parentheses, so inner parentheses are removed first:
		// "a(b)c" becomes "abc".
		v = FilterInvalid(v);
		post.WriteComment(v);
	}

	private static string FilterInvalid(string text)
	{
		// Null and empty text are returned unchanged.
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		text = text.Replace("(", "");
		text = text.Replace(")", "");
		return text;
	}

	protected void WriteComment(string format, params object[] args)
	{
		post.WriteComment(FilterInvalid(string.Format(format, args)));
	}

	protected void WriteLine(string line)
	{
		post.WriteLine(line);
	}

	protected void WriteLine(string format, params object[] args)
	{
		post.WriteLine(format, args);
	}

	protected static string FormatDbl(double value, int digits = 2)
	{
		// Fixed-point format: `FormatDbl(12.3456, 2)` gives "12.35", and the default of 2 digits
		// applies when `digits` is omitted.
		return value.ToString("f" + digits, Formatter);
	}

	protected static double ToInch(double mm)
	{
		// Multiplies by 1/25.4, so 25.4 mm gives about 1.0 inch.
		return 0.03937007874 * mm;
	}

	protected static double ModuloManual(double val, double mod)
	{
		// Floor-based modulo takes the sign of `mod`. For `val` = -30 and `mod` = 360,
		// floor(-0.083) = -1, giving 330 where C# % would give -30.
		return val - Math.Floor(val / mod) * mod;
	}

	protected static double Distance(global::SOLSAREL.Models.PathPoint p1, global::SOLSAREL.Models.PathPoint p2)
	{
		return p1.Point.Distance(p2.Point);
	}
}
