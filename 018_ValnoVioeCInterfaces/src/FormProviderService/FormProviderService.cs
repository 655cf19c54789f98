/*
 * Creates forms and user controls by type name from one shared assembly, through a single static
 * instance. FormAssembly must be set before either create method is called.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace ValnoVio.eCInterfaces.FormProviderService
{
    public class FormProviderService
    {
        private static readonly Object lockMonitor = new Object();

        private static readonly FormProviderService m_instance =
            new FormProviderService();

        public static FormProviderService Instance
        {
            get { return m_instance; }
        }

        public Assembly FormAssembly { get; set; }

        public Form CreateForm(string typename, params object[] args)
        {
            Type t = FormAssembly.GetType(typename);
            if(t == null)
                throw new TypeLoadException("Could not find type with name "+typename);
            // Type names must be namespace-qualified. Activator picks the constructor that matches
            // args, and the cast throws if the created type is not a Form.
            return (Form)Activator.CreateInstance(t, args);
        }

        public UserControl CreateUserControl(string typename, params object[] args)
        {
            Type t = FormAssembly.GetType(typename);
            if (t == null)
                throw new TypeLoadException("Could not find type with name " + typename);
            return (UserControl)Activator.CreateInstance(t, args);
        }
    }
}
