// Stand-in for namespaces that scripts import but never use (LitJson, the boss-game SDK, the protocol library).
namespace LitJson { }
namespace kill_boss_game_blueking { }
namespace CLProtocol { }
