/*
 * Signature for hooks: a state object and any number of arguments, returning a HookResult.
 */
namespace Ecert.Onsite.Core.Hooks
{
    public delegate HookResult HookDelegate(object stateInfo, params object[] args);
}
