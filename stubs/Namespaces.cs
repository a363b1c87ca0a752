// Stand-in for namespaces that scripts import but never use (LitJson, the boss-game SDK, the protocol library).
// A namespace without a type does not reach another assembly, so each holds one internal placeholder.
namespace LitJson { internal static class NamespacePlaceholder { } }
namespace kill_boss_game_blueking { internal static class NamespacePlaceholder { } }
namespace CLProtocol { internal static class NamespacePlaceholder { } }
