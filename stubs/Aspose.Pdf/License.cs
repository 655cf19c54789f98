// Stand-in for Aspose.Pdf.License (the licensed Aspose.Pdf library is not available here).
// There is no licence key: SetLicense accepts none and refuses every licence, as the real
// library refuses an invalid one, so code behind the licence call does not run.
using System;
using System.IO;
using System.Reflection;

namespace Aspose.Pdf
{
    public class License
    {
        public bool Embedded { get; set; }

        public void SetLicense(string licenseName)
        {
            if (string.IsNullOrEmpty(licenseName))
                throw new ArgumentNullException("licenseName");

            if (!File.Exists(licenseName) && !IsEmbeddedResource(licenseName))
                throw new FileNotFoundException(string.Format("Cannot find license '{0}'.", licenseName), licenseName);

            throw new InvalidOperationException(string.Format("The license '{0}' is not valid.", licenseName));
        }

        private static bool IsEmbeddedResource(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                    continue;
                foreach (string resource in assembly.GetManifestResourceNames())
                    if (resource.EndsWith(name, StringComparison.OrdinalIgnoreCase))
                        return true;
            }
            return false;
        }
    }
}
