// Namespaces that using directives in the first commit's files name, and that no class of this
// version belongs to. They stand empty so that those directives resolve.
namespace Engine { }
namespace Interface { }
namespace Utility { }
namespace Startron.Util { }
