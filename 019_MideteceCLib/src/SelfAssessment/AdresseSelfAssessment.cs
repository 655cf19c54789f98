/*
 * Declares an empty internal class with no members and no behavior.
 */
using BusinessLayerBase;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;

namespace Midetec.eCLib.SelfAssessment
{
    class AdresseSelfAssessment
    {
    }
}
