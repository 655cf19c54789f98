using ValnoVio.BusinessLayerBase;
using ValnoVio.eCInterfaces;
using ValnoVio.DataAccessLayerBase;

namespace Midetec.eCLib.SelfAssessment
{
    /// <summary>
    /// Holds no members.
    /// </summary>
    class AdresseSelfAssessment
    {
    }
}
