// Stand-ins for namespaces that src/ imports but uses nothing from: the Arabic text support
// plug-in, the MasterAudio plug-in and Unity's assertion helpers.
namespace ArabicSupport { }
namespace DarkTonic.MasterAudio { }
namespace UnityEngine.Assertions.Must { }
