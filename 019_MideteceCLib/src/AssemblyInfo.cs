using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("eCLib")]
[assembly: AssemblyDescription("Midetec eCert BL")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Midetec GmbH")]
[assembly: AssemblyProduct("eCLib")]
[assembly: AssemblyCopyright("Copyright © 2007")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("4FE629D6-7A21-4D3A-AB9E-8E05DC3A75B5")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//

[assembly: AssemblyVersion("13.11.16.1")]
[assembly: AssemblyFileVersion("22.2.4.1")]
