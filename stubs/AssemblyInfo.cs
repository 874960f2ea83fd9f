// Stand-in build glue: lets the example host and the tests reach the stand-in's internal members.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Host")]
[assembly: InternalsVisibleTo("Tests")]
