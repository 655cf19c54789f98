/*
 * Operands for combining child filters; None is zero and the others are consecutive.
 */
namespace Midetec.eCLib.Filters
{
    public enum FilterInstanceChildOperand
    {
        None = 0,
        And = 3068403,
        Or = 3068404,
        Except = 3068405
    }
}
