// Namespaces of the game that its files import with `using` but that hold nothing the code uses.
namespace ITEM { }
namespace InGame { }
namespace GMDBDataLoader { }
namespace GMTutorial { }
namespace AIOweb { }
namespace CommonFormula { }
