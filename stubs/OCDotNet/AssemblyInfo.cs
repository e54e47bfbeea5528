// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper: the assembly's company, as the wrapper
// carries it (the first commit's OpenCascadeTests.TestVersion reads it).
using System.Reflection;

[assembly: AssemblyCompany("GALRERIO-Software")]
