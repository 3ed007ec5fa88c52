// Root namespaces that game files import but take no type from. They are declared here, empty, so
// those using directives resolve.

namespace Dices { }
namespace Pririria { }
