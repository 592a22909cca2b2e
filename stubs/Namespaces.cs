// Stand-in: empty namespaces for `using` lines in src whose libraries contribute no type to the game.
namespace Steamworks { }
namespace Facepunch { }
namespace Beam { }
namespace Beam.Events { }
namespace LorveRen { }
namespace Generative { }
namespace World { }
namespace World.Block { }
namespace UI { }
namespace UI.Icon { }
namespace UI.Cursor { }
namespace Pathfinding { }
namespace AssemblyCSharp { }
namespace UnityEditor { }
namespace UnityEngine.SceneManagement { }
