/*
 * Checks that a root eCBaseFactory resolves "full class name, assembly" strings through a
 * registered plug-in factory. It also checks that FormProviderService creates a form from a full
 * type name in a set assembly, passing a constructor argument.
 */
using System.Windows.Forms;
using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.FormProviderService;
using Xunit;

namespace Tests.eCInterfacesTests
{
    public class FactoryAndFormProviderTests
    {
        public class PlugIn
        {
        }

        // A plug-in assembly's factory: builds its own classes by full name.
        private class PlugInFactory : eCBaseFactory
        {
            /// <summary>
            /// Returns null for any other name, so the caller sees that this factory cannot build
            /// it.
            /// </summary>
            protected override object getLocalInstance(string fullClassName)
            {
                return fullClassName == typeof(PlugIn).FullName ? new PlugIn() : null;
            }
        }

        private class RootFactory : eCBaseFactory
        {
        }

        public class NoteForm : Form
        {
            public NoteForm(string text)
            {
                Text = text;
            }
        }

        [Fact]
        public void PlugInObjectsAndFormsAreCreatedByName()
        {
            var root = new RootFactory();
            root.register(new PlugInFactory());
            // The assembly part ", Tests" matches the test assembly and the plug-in builds the
            // object. With a different assembly name the same class name gives null.
            Assert.IsType<PlugIn>(root.createInstance(typeof(PlugIn).FullName + ", Tests"));
            Assert.Null(root.createInstance(typeof(PlugIn).FullName + ", OtherAssembly"));

            // FormAssembly must be set before CreateForm. "Notiz" is passed to NoteForm's
            // constructor, which puts it into Text.
            FormProviderService.Instance.FormAssembly = typeof(NoteForm).Assembly;
            using (Form form = FormProviderService.Instance.CreateForm(typeof(NoteForm).FullName, "Notiz"))
            {
                Assert.IsType<NoteForm>(form);
                Assert.Equal("Notiz", form.Text);
            }
        }
    }
}
