// Namespaces that the game's files import and that supply nothing.
namespace Prefab { }
namespace Game { }
namespace Group { }
namespace StageGame { }
namespace Valbeto.UI { }
namespace Valbeto.CSV { }
namespace MyClassLibrary { }
namespace GUI_Example { }
namespace UI.Tween { }
namespace DG.Tweening { }
namespace UnityEngine.UI { }
