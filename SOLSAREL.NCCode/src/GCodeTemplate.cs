/*
 * Returns the post-processor template code stored in project resources.
 */
namespace SOLSAREL.NCCode;

public static class GCodeTemplate
{
	public static string TemplateCode() => ResourcePostCode.GCodePostProcessor;
}
