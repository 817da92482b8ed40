// Namespaces that the scripts' usings name and that hold nothing the scripts use.
namespace Scripts.Singleton { }
namespace MoreMountains.Corgi { }
namespace MoreMountains.MMInterface { }
namespace Scripts.Controller.LanguageControllers { }
namespace _PELVOLIN.Scripts.Cosas_multijugador_Pelnorix.Misceláneo { }
namespace Corgi.Story { }
namespace UI { }
namespace Scripts.Controller.ProgressControllers { }
namespace CorgiAchievements { }
namespace Script.Alpha { }
