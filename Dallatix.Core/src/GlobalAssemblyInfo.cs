using System;
using System.Resources;
using System.Reflection;


// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
// You can specify all the values or you can default the Revision and Build Numbers 
// by using the '*' as shown below:

[assembly: AssemblyVersion("0.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: AssemblyInformationalVersion("1.0.0.0")]
[assembly: AssemblyTrademark("Trademark")]
[assembly: NeutralResourcesLanguage("en")]
[assembly: AssemblyMetadata("CiPipelineVersion", "1.0.0")]
[assembly: AssemblyProduct("DallaTix SURE")]

[assembly: AssemblyCompany("Example Systems")]
[assembly: AssemblyCopyright("Copyright © Example Systems 2015-2020")]
