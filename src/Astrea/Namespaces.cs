// Astrea namespaces that game files import but take no type from. They are declared here, empty,
// so those using directives resolve.

namespace Astrea.BattleIcons { }
namespace Astrea.CompendiumElements { }
namespace Astrea.Data.Entity { }
namespace Astrea.EnvironmentElements { }
namespace Astrea.Models.Achievements { }
namespace Astrea.Models.Effects { }
namespace Astrea.Models.Effects.UnityObjects { }
namespace Astrea.Models.Events { }
namespace Astrea.OmenElements { }
namespace Astrea.PlayerStats { }
namespace Astrea.Services { }
namespace Astrea.Settings { }
namespace Astrea.Timers { }
namespace Astrea.UI.FeedbackTexts { }
namespace Astrea.UISelectionActions { }
