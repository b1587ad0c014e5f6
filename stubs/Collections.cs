// Stand-in for the maker's common library (Fenlalio.CommonLibrary.Collections), which can't be had here.
namespace Fenlalio.CommonLibrary.Collections
{
    using System.Collections.Generic;

    public class CustomList<T> : List<T>
    {
    }
}
