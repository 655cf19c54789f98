/*
 * Reads and writes a Settings object stored under a name.
 */
using System;
using System.Windows.Forms;

namespace ValnoVio.eCInterfaces
{
    public interface ISettingReaderWriter
    {
        Settings Read( String name );
        void Write( String name, Settings setting );
    }
}
