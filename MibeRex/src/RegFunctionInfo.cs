using System.Collections.Generic;

/// <summary>
/// One parsed call "name(arg, ...)". Each argument is a boxed int, a string or a nested
/// RegFunctionInfo.
/// </summary>
public class RegFunctionInfo
{
	public string functionName = string.Empty;
	public List<object> functionParam = new List<object>();
}
