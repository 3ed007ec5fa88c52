// GalreNia namespaces that game files import but take no type from. They are declared here, empty,
// so those using directives resolve. (GalreNia.SaveSystem is left out: a namespace of that name
// would hide the global SaveSystem class from code inside namespace GalreNia.)

namespace GalreNia.Attributes { }
namespace GalreNia.Audio { }
namespace GalreNia.Authoring.Templates { }
namespace GalreNia.Data.Core { }
namespace GalreNia.EditorCustom.Attributes { }
namespace GalreNia.Extensions { }
namespace GalreNia.LocalizationCore { }
namespace GalreNia.Log { }
namespace GalreNia.ReferencesHolders { }
namespace GalreNia.ReferencesSO { }
namespace GalreNia.RunTimeSets { }
namespace GalreNia.SeedLogic { }
namespace GalreNia.Singletons { }
namespace GalreNia.Types { }
namespace GalreNia.VFXElements { }
