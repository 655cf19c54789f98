/*
 * Exposes the filtered result table of a person search form.
 */
using System.Data;
namespace ValnoVio.eCInterfaces.PersonSuche
{
    public interface IFormPersonSuche
    {
        DataTable DtFilterErg { get; }
    }
}
