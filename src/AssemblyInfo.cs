using System;
using System.Resources;
using System.Reflection;
using System.Runtime.InteropServices;

//
// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
//

[assembly: AssemblyTitle("Janus ExplorerBar")]
[assembly: AssemblyDescription("The developer control for implementing windows explorer style user interface in .NET applications (makes good use of Janus GridEX control to make sharps GUI)")]
[assembly: AssemblyVersion("2.0.1192.0")]

[assembly: ComVisible(false)]
[assembly: CLSCompliant(true)]
[assembly: NeutralResourcesLanguage("en-GB")]
