using System.Runtime.CompilerServices;

// The tests reach the parts' internal classes, as the parts reach each other's inside the one assembly.
[assembly: InternalsVisibleTo("Tests")]
