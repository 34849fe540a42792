
/*
 * Declares two parameterless void delegate types for script read and write callbacks.
 */
namespace Talribex.Script
{
	public delegate void FN_ReadScriptVM();
	public delegate void FN_WriteScriptVM();
}
