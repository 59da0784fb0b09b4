// Stand-in for engine namespaces the code names only in `using` lines (UnityEngine.Events, UnityEngine.Assertions).
namespace UnityEngine.Events { }
namespace UnityEngine.Assertions { }
