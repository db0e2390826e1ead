using System;
using System.Linq;

using System.Reflection;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("JobServer.NET Backup Utility")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Example Software Co.")]
[assembly: AssemblyProduct("JobServer.NET")]
[assembly: AssemblyCopyright("Copyright © Example Software Co. 2015-2024")]
[assembly: AssemblyTrademark("Example Software Co.")]
[assembly: AssemblyCulture("")]

// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("d4c43d6a-f768-434b-ba67-a86b3c3c570a")]
