// Namespaces that some files import but that hold none of this project's types; declared so those
// using directives resolve.
namespace Security { }
namespace SFace { }
namespace iOS2DCoffeeBar { }
namespace Kingdom { }
namespace Fentetix.Data { }
