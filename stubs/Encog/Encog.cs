// Stand-in for the Encog machine-learning library: the namespaces the game's files name. Each holds a
// placeholder type so that its using directive resolves; the feed-forward network lives in Network.cs.
namespace Encog { internal static class Namespace { } }
namespace Encog.Neural.Networks.Layers { internal static class Namespace { } }
namespace Encog.Neural.Networks.Structure { internal static class Namespace { } }
namespace Encog.Neural.Networks.Training.Propagation.Resilient { internal static class Namespace { } }
namespace Encog.Neural.Networks.Training.Strategy { internal static class Namespace { } }
namespace Encog.Neural.Data.Basic { internal static class Namespace { } }
namespace Encog.Engine.Network.Activation { internal static class Namespace { } }
namespace Encog.Util.Simple { internal static class Namespace { } }
namespace Encog.Util.CSV { internal static class Namespace { } }
