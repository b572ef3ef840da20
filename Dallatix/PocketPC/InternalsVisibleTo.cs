// The program's classes are internal; the test project reaches them.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Dallatix.Tests")]
