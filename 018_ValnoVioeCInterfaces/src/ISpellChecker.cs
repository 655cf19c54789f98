/*
 * A provider supplies the checker and registers controls. The checker turns checking on or off for
 * each control.
 */
using System.Windows.Forms;

namespace ValnoVio.eCInterfaces
{
    public interface ISpellCheckProvider
    {
        ISpellChecker GetSpellChecker();
        void AddSpellCheckingControl( Control control );

    }

    public interface ISpellChecker
    {
        void SetSpellChecking( Control control, bool active );
    }
}
